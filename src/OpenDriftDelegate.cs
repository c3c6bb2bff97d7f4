/*
 * Delegate that receives an index and two lists, one of reward ids and one of reward numbers.
 */
using System.Collections.Generic;

public delegate void OpenDriftDelegate(int index,List<int> rewardID,List<int> rewardNum);
