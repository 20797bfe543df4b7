/*
 * Finds the six ParamDigit3Code children named ParamDigit3_1 to ParamDigit3_6 on awake and keeps
 * them in num; start and update only defer to the base class.
 */
using UnityEngine;
using LocalExt;
using Local;

public class ParamDigitParentCode : LocalMono
{
    private const int paramNum = 6;
    private ParamDigit3Code[] num;

    protected override void onAwake()
    {
        base.onAwake();
        num = new ParamDigit3Code[paramNum];
        for (int i = 0; i < paramNum; i++)
        {
            int j = i + 1;
            num[i] = this.GetComponentFromChildren<ParamDigit3Code>("ParamDigit3_" + j);
        }
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        base.onUpdate();
    }
}
