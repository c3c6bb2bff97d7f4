/*
 * Holds the food flow's selection as static fields shared by every caller. InitData clears them
 * and leaves foodHeroIds and foodFoodData null rather than empty, so readers must check for null.
 */
using System.Collections.Generic;
using UnityEngine;


public class FoodConfigInfo
{
    //前往料理的hero id
    public static int foodHeroId;

    //前往料理的英雄列表 ids
    public static List<int> foodHeroIds;
    //料理的英雄position
    public static int foodPosition;

    //是否从料理界面点击进来
    public static bool isFromFoodUI;
    //料理所需数据
    public static tbl_FoodInfo foodFoodData = null;

    /// <summary>
    /// 初始化
    /// </summary>
    public static void InitData()
    {
        foodFoodData = null;
        foodHeroId = 0;
        foodHeroIds = null;
        foodPosition = 0;
        isFromFoodUI = false;
    }
}
