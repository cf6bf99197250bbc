/*
 * Keeps one static coin total, which AddCoin changes by any signed amount.
 */
using UnityEngine;

public class PlayerPropertyManager : MonoBehaviour
{
    public static int coinAmount = 0;

    public static void AddCoin(int amout)
    {
        coinAmount += amout;
    }
}
