/*
 * Steps coin prices on a tiered ladder whose step grows with price: 50 below 1,000, then 100, 250,
 * 500, and 1,000 from 100,000 up. Each result is clamped to 0–15,000,000 and then snapped by round
 * to its tier's step, with 150 as the floor.
 */
using UnityEngine;

public class PriceRange
{
    /// <summary>
    /// The tests use &gt;, so 1,000 drops by 50 to 950; any value of 150 or less becomes 0, which
    /// round then lifts back to 150.
    /// </summary>
    public static void decrease(ref int i){
        if(i > 100000)
            i-=1000;
        else if(i > 50000)
            i-=500;
        else if(i > 10000)
            i-=250;        
        else if(i > 1000)
            i-=100;
        else if(i > 150)
            i-=50;
        else
            i = 0;

        i = Mathf.Max(0, Mathf.Min(15000000, i));
        round(ref i);
    }
    /// <summary>
    /// The tests use &lt;, so 10,000 rises by 250 to 10,250; anything below 150 jumps straight to
    /// 150.
    /// </summary>
    public static void increase(ref int i){
        if(i < 150)
            i = 150;
        else if(i < 1000)
            i+=50;
        else if(i < 10000)
            i+=100;        
        else if(i < 50000)
            i+=250;
        else if(i < 100000)
            i+=500;
        else
            i+=1000;

        i = Mathf.Max(0, Mathf.Min(15000000, i));
        round(ref i);
    }
    /// <summary>
    /// Divides by the tier step, rounds to the nearest whole step and multiplies back, so 1,234
    /// becomes 12.34, then 12, then 1,200.
    /// </summary>
    public static void round(ref int i){
        if(i < 150)
            i = 150;
        else if(i < 1000)
            i = Mathf.RoundToInt((float)i/50)*50;
        else if(i < 10000)
            i = Mathf.RoundToInt((float)i/100)*100;        
        else if(i < 50000)
            i = Mathf.RoundToInt((float)i/250)*250;
        else if(i < 100000)
            i = Mathf.RoundToInt((float)i/500)*500;
        else
            i = Mathf.RoundToInt((float)i/1000)*1000;
    }
}
