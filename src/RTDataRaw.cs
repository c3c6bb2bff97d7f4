using System.Collections.Generic;

// Rich text ready to build: the nodes hold the loaded font, colour and atlas.
public class RTDataRaw
{
	public RTInfo info = new RTInfo();
	public List<RTNodeRaw> nodes = new List<RTNodeRaw>();
}
