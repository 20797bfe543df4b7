/*
 * Finds a root of func by Newton's iteration from initX, replacing x with x - f(x)/f'(x) for at
 * most maxLoop rounds and logging each value.
 */
using System;
using UnityEngine;

public class NewtonMethod
{
    public delegate float Func(float x);

    public static float run(Func func, Func derive, float initX, int maxLoop) {
        var x = initX;
        for (int i = 0; i < maxLoop; i++) {
            var c = func(x);
            Debug.Log("150629_x = " + x);
            Debug.Log("150629_curY = " + c);
            // Stops once |f(x)| < 0.00001; otherwise the x after maxLoop steps is returned as is.
            if (c < 0.00001f && c > -0.00001f) {
                break;
            }

            var d = derive(x);
            Debug.Log("150629_d = " + d);

            // Example: for f(x)=x²-2 and x=1, c=-1 and d=2, so x becomes 1.5.
            x -= c / d;
            Debug.Log("150629_x' = " + x);
        }
        return x;
    }
}
