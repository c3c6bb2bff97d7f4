/*
 * Turns hero, pet and look ids into prefab paths and attaches the resulting models, weapons, gem
 * effects and shadows to character hierarchies. Ids go through ResWrapper.GetLookID to a look id,
 * and then through GameData.FindResInfo to a tbl_ResInfo whose Model3D array holds prefab paths. A
 * look id of -1 means there is no look, and the string "null" marks an empty slot. Weapon changes
 * clear and refill the children of the "Bip001 Prop1" and "Bip001 Prop2" bones. ChangeWeapon then
 * calls AddHeroGemEffectByWeaponStar, which loads the effect bundles asynchronously and attaches
 * the effects once they are loaded. The Get...PathList methods gather paths for preloading.
 */
using UnityEngine;
using System.Collections.Generic;
public class ModelHelper
{
    #region sw

    /// <summary>
    /// A look id of -1 gives null. Otherwise the FindResInfo result is used without a null check.
    /// </summary>
    public static string[] GetResPath3D(int lookID)
    {
        if (lookID == -1)
        {            
            return null;
        }

        tbl_ResInfo template = GameData.FindResInfo(lookID);
        return template.Model3D;
    }

    public static string[] GetHeroWeaponResPath(int heroID)
    {
        tbl_HeroInfo template = GameData.FindCharacterInfo(heroID);
        if (template != null)
        {
            return GetResPath3D(template.WeaponLookID);
        }
        return null;
    }


    /// <summary>
    /// Model3D[0] always goes to Prop1. Model3D[1] goes to Prop2 only when it exists and is not
    /// "null". Each hand is emptied first, so it holds only the new weapon.
    /// </summary>
    public static void ChangeWeaponNPC(GameObject obj, int weaponLookID, bool release = false)
    {
        tbl_ResInfo res = weaponLookID == -1 ? null : GameData.FindResInfo(weaponLookID);
        {
            if (res == null)
            {
                return;
            }

            Transform hand = GlobalTools.FindChild(obj.transform, "Bip001 Prop1");
            if (hand != null)
            {                
                GlobalTools.RemoveChildren(hand);
                GameObject item = ResourceMgr.CreateGameObject(res.Model3D[0], hand, true,false,true, release);
            }

            if (res.Model3D.Length > 1 && res.Model3D[1] != "null")
            {
                hand = GlobalTools.FindChild(obj.transform, "Bip001 Prop2");
                if (hand != null)
                {                    
                    GlobalTools.RemoveChildren(hand);
                    GameObject item = ResourceMgr.CreateGameObject(res.Model3D[1], hand, true,false,true, release);
                }
            }
        }
    }

    public static void ChangeWeapon(Transform root, int heroID, int weaponStar = -1, bool release = false)
    {
        tbl_HeroInfo hero = HeroWrapper.FindHeroInfo(heroID);

        // Heroes whose identity is NPC, monster or boss keep their current weapon.
        if(hero.Identity == (int)NTM_HERO_IDENTITY.NTM_HERO_IDENTITY_NPC ||
           hero.Identity == (int)NTM_HERO_IDENTITY.NTM_HERO_IDENTITY_MONSTER ||
           hero.Identity == (int)NTM_HERO_IDENTITY.NTM_HERO_IDENTITY_BOSS )
        {
            return;
        }

        tbl_ResInfo res = hero.WeaponLookID == -1 ? null : GameData.FindResInfo(hero.WeaponLookID);
        if (res == null)
        {
            return;
        }

        string weaponEffect = "effect_wuqi";

        // Model3D may have a single entry here; as in ChangeWeaponNPC, the second is checked by
        // length.
        if (res.Model3D[0] != "null")
        {
            Transform hand = GlobalTools.FindChild(root, "Bip001 Prop1");
            if (hand != null)
            {                
                // Unlike ChangeWeaponNPC, this call passes the effect name "effect_wuqi" to
                // RemoveChildren.
                GlobalTools.RemoveChildren(hand, weaponEffect);
                GameObject item = ResourceMgr.CreateGameObject(res.Model3D[0], hand, true, false, true, release);
            }
        }

        if (res.Model3D.Length > 1 && res.Model3D[1] != "null")
        {
            Transform hand = GlobalTools.FindChild(root, "Bip001 Prop2");
            if (hand != null)
            {                
                GlobalTools.RemoveChildren(hand, weaponEffect);
                GameObject item = ResourceMgr.CreateGameObject(res.Model3D[1], hand, true, false, true, release);
            }
        }

        // Gem effects are rebuilt after every weapon swap, and clearOld is true, so the previous
        // effect roots are destroyed.
        AddHeroGemEffectByWeaponStar(root, heroID, weaponStar, true, release);
    }

    public static void AddHeroGemEffectByWeaponStar(Transform root, int heroID, int weaponStar, bool clearOld = true, bool release = false )
    {
        string gemEffectRootName = "gem_effect_root";

        if(clearOld)    //remove old effect first
        {
            // Object.Destroy is deferred to the end of the frame, so the old roots still exist in
            // the hierarchy until then.
            List<Transform> gemEffectRootList = GlobalTools.FindChildList(root, gemEffectRootName, true);
            for (int i = 0; i < gemEffectRootList.Count; i++)
            {
                Object.Destroy(gemEffectRootList[i].gameObject);
            }
        }


        List<string> pathsList = new List<string>();
        // The list holds the effects for this hero at this weapon star. Entries whose Prefab is
        // "null" are neither loaded nor attached.
        List<tbl_HeroGemEffect> effectList = GameData.GetHeroGemEffect(heroID, weaponStar);
        for (int j = 0; j < effectList.Count; j++)
        {
            tbl_HeroGemEffect effect = effectList[j];
            if (effect.Prefab != "null")
            {
                pathsList.Add("Prefabs/Effects/Suit/" + effect.Prefab);
            }
        }

        // The callback runs only after every bundle in pathsList has loaded. It captures root,
        // heroID and effectList from this call.
        UIManager.GetCoroutineHost().StartCoroutine(ResourceMgr.LoadResBundle(pathsList, () =>
        {
            string weaponName = null;
            string[] weaponPaths = GetHeroWeaponResPath(heroID);
            if (weaponPaths != null)
            {
                weaponName = weaponPaths[0];
                // A path such as "Prefabs/Weapons/sword_01" is cut to "sword_01", and the weapon
                // instances are looked up under that bare name. If the hero has no weapon path,
                // weaponName stays null.
                int lastSeparator = weaponName.LastIndexOf("/");
                if (lastSeparator != -1)
                {
                    weaponName = weaponName.Substring(lastSeparator + 1);
                }
            }

            List<Transform> weaponRootList = GlobalTools.FindChildList(root, weaponName, true);
            // A null list logs an error. An empty list attaches nothing.
            if (weaponRootList != null)
            {
                for (int j = 0; j < effectList.Count; j++)
                {
                    tbl_HeroGemEffect effect = effectList[j];
                    if (effect.Prefab != "null")
                    {
                        for (int i = 0; i < weaponRootList.Count; i++)
                        {
                            // One effect root is created for each effect on each matching weapon,
                            // so 2 effects on 2 weapons give 4 roots. Offset, Rotate and Scale are
                            // applied after AddChild, so they are local to the weapon.
                            GameObject effectRoot = new GameObject();
                            effectRoot.name = gemEffectRootName;
                            GlobalTools.AddChild(weaponRootList[i], effectRoot.transform);
                            effectRoot.transform.localPosition = GlobalTools.Float3ToVector3(effect.Offset);
                            effectRoot.transform.localEulerAngles = GlobalTools.Float3ToVector3(effect.Rotate);
                            effectRoot.transform.localScale = GlobalTools.Float3ToVector3(effect.Scale);

                            GameObject gem = ResourceMgr.CreateGameObject("Prefabs/Effects/Suit/" + effect.Prefab, effectRoot.transform, true, false, true, release);
                            // Copies the weapon's layer onto the effect root and its children, so
                            // the effect shares the weapon's layer.
                            UICommon.SetLayerWithChild(effectRoot, weaponRootList[i].gameObject.layer);
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Weapon not found " + weaponName);
            }
        }));
    }

    #endregion


    // 取得列表预加载模型集合
    public static List<string> GetPlayerPrefabPathList(List<NTM_OtherPlayer> otherPlayers)
    {
        List<int> heroIDList = new List<int>();

        // Entries whose major id is 0 or less are skipped.
        for(int i=0; i<otherPlayers.Count; i++)
        {
            if(otherPlayers[i].major.id > 0)
            {
                heroIDList.Add(otherPlayers[i].major.id);
            }
        }

        return GetPrefabPathList(heroIDList);
    }

    // 取得列表预加载模型集合
    public static List<string> GetPrefabPathList(List<int> heroIDList)
    {
        // Duplicates are kept, so two copies of the same hero add their paths twice. "null"
        // strings inside Model3D are added as they are.
        List<string> prefabPathList = new List<string>();

        for (int i = 0; i < heroIDList.Count; i++)
        {
            int heroID = heroIDList[i];

            // An id of -1 is skipped. For each other id, the path list gathers every body path,
            // then the first path of each replacement look, then every weapon path.
            if (heroID == -1)
            {
                continue;
            }

            // 身体模型
            int bodyLookID = ResWrapper.GetLookID(heroID);
            if (bodyLookID != -1)
            {
                tbl_ResInfo bodyRes = GameData.FindResInfo(bodyLookID);
                for (int j = 0; j < bodyRes.Model3D.Length; j++)
                {
                    prefabPathList.Add(bodyRes.Model3D[j]);
                }
            }

            // 武器模型
            tbl_HeroInfo heroInfo = GameData.FindCharacterInfo(heroID);
            if (heroInfo != null)
            {                
                // NPC替带模型
                if (heroInfo.Identity == (int)NTM_HERO_IDENTITY.NTM_HERO_IDENTITY_GIRLS_REPLACE)
                {
                    for(int j=0; j<heroInfo.LookIDs.Length; j++)
                    {
                        prefabPathList.Add(GameData.FindResInfo(heroInfo.LookIDs[j]).Model3D[0]);
                    }
                }

                if (heroInfo.WeaponLookID != -1)
                {
                    tbl_ResInfo weaponRes = GameData.FindResInfo(heroInfo.WeaponLookID);
                    prefabPathList.AddRange(weaponRes.Model3D);
                }
            }
        }


        return prefabPathList;
    }

    public static List<string> GetPrefabPathListByLookID(List<int> LookIDs)
    {
        // Unlike the other builders, this one does not check for -1, so every look id must resolve
        // to a tbl_ResInfo.
        List<string> prefabPathList = new List<string>();
        for(int i = 0;i < LookIDs.Count;i++)
        {
                tbl_ResInfo bodyRes = GameData.FindResInfo(LookIDs[i]);
                for (int j = 0; j < bodyRes.Model3D.Length; j++)
                {
                    prefabPathList.Add(bodyRes.Model3D[j]);
                }
        }

        return prefabPathList;
    }

    //预加载时，宠物模型路径添加
    public static List<string> GetPetPrefabPathList(List<int> petIDList)
    {
        // Pets use the same GetLookID lookup as heroes, but only body models are added.
        List<string> prefabPathList = new List<string>();
        for (int i = 0; i < petIDList.Count; i++)
        {
            //身体模型
            int bodyLookID = ResWrapper.GetLookID(petIDList[i]);
            if (bodyLookID != -1)
            {
                tbl_ResInfo bodyRes = GameData.FindResInfo(bodyLookID);
                for (int j = 0; j < bodyRes.Model3D.Length; j++)
                {
                    prefabPathList.Add(bodyRes.Model3D[j]);
                }
            }
        }

        return prefabPathList;
    }

    public static GameObject CreateModel(int id, Transform parent = null, bool release = false)
    {
        int lookID = ResWrapper.GetLookID(id);
        return CreateModelByLookID(lookID, parent, release);
    }

    public static GameObject CreateModelByLookID(int lookID, Transform parent = null, bool release = false)
    {
        // Only the first Model3D entry is instantiated, and the FindResInfo result is not checked
        // for null.
        tbl_ResInfo res = GameData.FindResInfo(lookID);

        return ResourceMgr.CreateGameObject(res.Model3D[0], parent, false, false, true, release);
    }

   
    public static GameObject AddShadow(Transform parent, int id)
    {
        // An id of -1 keeps the scale at 1. A look id of 0 or -1, or a missing resource, returns
        // null without adding a shadow.
        float scale = 1.0f;
        if (id != -1)
        {
            int lookID = ResWrapper.GetLookID(id);
            if (lookID == -1 || lookID == 0)
                return null;

            tbl_ResInfo res = GameData.FindResInfo(lookID);

            if (res == null)
            {
                return null;
            }

            scale = res.ShadowScale;
        }       

        return AddShadow(parent, scale);
    }

    static GameObject AddShadow(Transform parent, float scale = 1.0f, bool release = false)
    {

        GameObject obj = ResourceMgr.CreateGameObject("Prefabs/Effects/shadow", parent, false, false, true, release);       
        // The shadow sits 0.01 above the parent's origin and is scaled uniformly, so a ShadowScale
        // of 1.5 gives (1.5, 1.5, 1.5).
        obj.transform.localPosition = new Vector3(0, 0.01f, 0);
        obj.transform.localScale = Vector3.one * scale;
        return obj;
    }

    
   
}
