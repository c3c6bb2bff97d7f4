/*
 * Holds an item id, count and rare value, all set by its constructor.
 */
using UnityEngine;

public class FoodItem
{
    public int id;
    public int count;
    public int rare;

    public FoodItem(int id, int count, int rare)
    {
        this.id = id;
        this.count = count;
        this.rare = rare;
    }
}
