/*
 * Delegate that receives one Story_Ctrl instance and returns no value.
 */
using UnityEngine;

public delegate void StartDelegate(Story_Ctrl ctrl);
