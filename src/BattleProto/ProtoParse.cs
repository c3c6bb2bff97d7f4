/*
 * Defines protobuf-net message contracts: a ProtoBase carrying one ProtoID, plus request/response
 * pairs for battle start, round start and super cast. Each class is a plain holder of int fields
 * that the protobuf-net serializer reads and writes by field number, so the classes share no state
 * and need no call order. Every class implements IExtensible so that unrecognised fields read from
 * the wire are kept per instance and written back when re-serialized.
 */
using System;
using ProtoBuf;

namespace BattleProto
{
    #region ProtoBase
    [Serializable, ProtoContract(Name = @"ProtoBase")]
    public class ProtoBase : IExtensible
    {
        private int _ProtoID;
        /// <summary>
        /// Field number 1 is the wire tag, so renumbering breaks any peer using the old numbering.
        /// IsRequired makes the value be written even when it is 0. With TwosComplement varint
        /// encoding, ProtoID = 5 serializes as bytes 08 05, while a negative value takes ten varint
        /// bytes.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"ProtoID", DataFormat = DataFormat.TwosComplement)]
        public int ProtoID
        {
            get { return _ProtoID; }
            set { _ProtoID = value; }
        }

        /// <summary>
        /// Holds unknown fields captured during deserialization. It stays null until the serializer
        /// or caller asks with createIfMissing set to true.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Explicit implementation, so the extension store is reached only through the IExtensible
        /// interface; Extensible.GetExtensionObject creates the store lazily through the ref
        /// argument.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    #endregion

    #region ReqBattleStart
    [Serializable, ProtoContract(Name = @"ReqBattleStart")]
    public class ReqBattleStart : IExtensible
    {
        private int _battleseed;
        /// <summary>
        /// Same tag-1 int layout as ProtoBase.ProtoID, so the two messages' bytes cannot be told
        /// apart without outside context.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"battleseed", DataFormat = DataFormat.TwosComplement)]
        public int battleseed
        {
            get { return _battleseed; }
            set { _battleseed = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    #endregion

    #region ResBattleStart
    /// <summary>
    /// Response counterpart to ReqBattleStart, with the same battleseed at tag 1 plus an extra int
    /// at tag 2.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ResBattleStart")]
    public class ResBattleStart : IExtensible
    {
        private int _battleseed;
        [ProtoMember(1, IsRequired = true, Name = @"battleseed", DataFormat = DataFormat.TwosComplement)]
        public int battleseed
        {
            get { return _battleseed; }
            set { _battleseed = value; }
        }

        private int _part;
        /// <summary>
        /// Tag 2 must stay distinct from battleseed's tag 1. A reader that only knows
        /// ReqBattleStart keeps this field as an extension rather than dropping it.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"part", DataFormat = DataFormat.TwosComplement)]
        public int part
        {
            get { return _part; }
            set { _part = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    #endregion

    #region ReqRoundStart
    [Serializable, ProtoContract(Name = @"ReqRoundStart")]
    public class ReqRoundStart : IExtensible
    {
        private int _round;
        /// <summary>
        /// Like the other single-field messages, round is written as tag 1 varint, and is written
        /// even when it is 0 because it is required.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"round", DataFormat = DataFormat.TwosComplement)]
        public int round
        {
            get { return _round; }
            set { _round = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    #endregion

    #region ResRoundStart
    [Serializable, ProtoContract(Name = @"ResRoundStart")]
    public class ResRoundStart : IExtensible
    {
        private int _round;
        /// <summary>
        /// Same layout as ReqRoundStart.round, so either type can deserialize the other's bytes.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"round", DataFormat = DataFormat.TwosComplement)]
        public int round
        {
            get { return _round; }
            set { _round = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    #endregion

    #region ReqSuperCast
    /// <summary>
    /// Two required ints at tags 1 and 2. Both are always emitted, even at 0.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ReqSuperCast")]
    public class ReqSuperCast : IExtensible
    {
        private int _superindex;
        [ProtoMember(1, IsRequired = true, Name = @"superindex", DataFormat = DataFormat.TwosComplement)]
        public int superindex
        {
            get { return _superindex; }
            set { _superindex = value; }
        }

        private int _superstate;
        /// <summary>
        /// Tag 2; the order of the tag numbers, not the order of declaration, defines the wire
        /// layout.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"superstate", DataFormat = DataFormat.TwosComplement)]
        public int superstate
        {
            get { return _superstate; }
            set { _superstate = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    #endregion

    #region ResSuperCast
    /// <summary>
    /// Byte-for-byte the same contract as ReqSuperCast, which only the contract name and the CLR
    /// type distinguish.
    /// </summary>
    [Serializable, ProtoContract(Name = @"ResSuperCast")]
    public class ResSuperCast : IExtensible
    {
        private int _superindex;
        [ProtoMember(1, IsRequired = true, Name = @"superindex", DataFormat = DataFormat.TwosComplement)]
        public int superindex
        {
            get { return _superindex; }
            set { _superindex = value; }
        }

        private int _superstate;
        [ProtoMember(2, IsRequired = true, Name = @"superstate", DataFormat = DataFormat.TwosComplement)]
        public int superstate
        {
            get { return _superstate; }
            set { _superstate = value; }
        }

        private IExtension extensionObject;
        /// <summary>
        /// As in every contract here, extension data is kept per instance, so copying the public
        /// properties into a new object drops any unknown fields.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
    #endregion
}
