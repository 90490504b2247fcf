using ObdeVex.Model.Audiometry;

namespace ObdeVex.Modules.Audiometer.Controls.IndicatorCalculators;

/// <summary>
/// One point of a speech curve for <see cref="SrtCalculator"/>: the presented intensity, the
/// percentage recognised and the kind of reading. A class, so equal points stay distinct items.
/// </summary>
public class SrtCalculationReading
{
    /// <summary>
    /// A norm curve point, which counts like a tone reading.
    /// </summary>
    public SrtCalculationReading(double intensity, double recognition)
        : this(intensity, recognition, ToneSpeechReadingType.AC)
    {
    }

    public SrtCalculationReading(double intensity, double recognition, ToneSpeechReadingType type)
    {
        Intensivity = intensity;
        Recognition = recognition;
        ToneSpeechReading = type;
    }

    public double Intensivity { get; }

    public double Recognition { get; }

    public ToneSpeechReadingType ToneSpeechReading { get; }
}
