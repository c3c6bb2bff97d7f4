using System.Collections.Generic;

// Rich text as stored in JSON: placement and nodes that name their font, colour and atlas.
public class RTData
{
	public RTInfo info = new RTInfo();
	public List<RTNode> nodes = new List<RTNode>();
}
