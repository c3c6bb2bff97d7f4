using UnityEngine;

public class UI_TownRoot : MonoBehaviour {
    private int LastDataUpdateFrameCount = 0;
    bool m_IsFirstUpdateFlag = true;

    // Update is called once per frame
    void Update()
    {
		
		// Nothing below this check runs until the player has logged in; every frame before that
		// returns here.
		if(!PlayerData.IsLogined)
		{
			return;
		}
	}

    private void UpdatePower()
    {
    }
}
