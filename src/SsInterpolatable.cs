/// <summary>
/// Contract for values that yield an interpolated value between a start and an end value over a
/// time span, shaped by curve parameters.
/// </summary>
public interface SsInterpolatable
{
    SsInterpolatable GetInterpolated(SsCurveParams curve, float time, SsInterpolatable startValue, SsInterpolatable endValue, int startTime, int endTime);
    SsInterpolatable Interpolate(SsCurveParams curve, float time, SsInterpolatable startValue, SsInterpolatable endValue, int startTime, int endTime);
}
