/*
 * Supplies audiogram view settings and style creators that turn chart points and segments into
 * icons and line styles. TonePointStyleCreator picks each tone reading's icon through the icon
 * resolver from ear, reading type, masking state and aided type, and adds a canvas effect when it
 * has a canvas. ToneTraceStyleCreator styles the segment between a start and end reading by
 * conduction type and no-response state. GenericTraceStyleCreator gives every segment the same
 * thin line in one brush.
 */
using ObdeVex.Common.AudiometryChart.AudiogramControls;
using ObdeVex.Common.AudiometryChart.Controls.Traces;
using ObdeVex.Common.AudiometryChart.Model;
using ObdeVex.Common.AudiometryChart.ViewModels;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;
using ObdeVex.Model.Audiometry.ReadingTypesTranslations;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ObdeVex.Common.AudiometryChart.AudiogramControls;

public class AudiogramViewSettings
{
    public bool QuietAtTop { get; set; }
    public bool ShowBands { get; set; }
    public bool ShowPredictive { get; set; }
    public Patient? Patient { get; set; }
    public DateTime? DateOfTest { get; set; }
}

internal class GenericTraceStyleCreator(Brush brush) : ITraceStyleCreator
{
    /// <summary>
    /// One instance is built per creator and returned for every segment, so all segments share it.
    /// </summary>
    private TraceStyle traceStyle = new()
    {
        LineVisible = true,
        StrokeBrush = brush,
        StrokeThickness = 1,
        IsStrokeThicknessAbsolute = true
    };

    public TraceStyle CreateTraceStyle(INotifyPropertyChanged startPoint, INotifyPropertyChanged endPoint)
    {
        // Both points are ignored; the style depends only on the brush.
        return traceStyle;
    }
}

public class TonePointStyleCreator(Canvas? targetCanvas, Ear ear, DomainIconResolver domainIconResolver)
    : IPointStyleCreator
{
    /// <summary>
    /// With no canvas, CreatePointStyle leaves Effect unset.
    /// </summary>
    public TonePointStyleCreator(Ear ear, DomainIconResolver domainIconResolver) : this(null, ear,
        domainIconResolver)
    {
    }

    public PointStyle CreatePointStyle(object basedOn)
    {
        var result = new PointStyle();

        if (basedOn is ToneReadingViewModel toneReadingViewModel)
        {
            // Masking and the incorrect-masking rule apply only to maskable readings;
            // other tone readings resolve as unmasked with that rule off.
            var maskedToneReading = basedOn as MaskableToneReadingViewModel;
            result.ImageSource = domainIconResolver.Resolve(ear, toneReadingViewModel.SpeechReadingType,
                maskedToneReading != null && maskedToneReading.Masked, toneReadingViewModel.AidedType,
                maskedToneReading != null &&
                maskedToneReading.BsaMaskingRuleType == BsaMaskingRuleType.Incorrect);
            // The icon's own bounds are recorded with the image.
            result.OriginalBounds = result.ImageSource.Bounds;

            // WPF's FindResource throws if the canvas's resource scope has no audiogramTraceEffect
            // entry.
            if (targetCanvas != null) result.Effect = (Effect)targetCanvas.FindResource("audiogramTraceEffect");
            result.FillBrush = toneReadingViewModel.Brush;
        }

        // Input that is not a ToneReadingViewModel gets an empty PointStyle.
        return result;
    }
}

public class ToneTraceStyleCreator(Effect? traceEffect) : ITraceStyleCreator
{
    /// <summary>
    /// Shared instance returned for every hidden segment.
    /// </summary>
    private TraceStyle NoLineStyle = new()
    {
        LineVisible = false
    };

    public TraceStyle CreateTraceStyle(INotifyPropertyChanged startPoint, INotifyPropertyChanged endPoint)
    {
        // Both points must be ToneReadingViewModel, or these casts throw.
        var startPointViewModel = (ToneReadingViewModel)startPoint;
        var endPointViewModel = (ToneReadingViewModel)endPoint;

        var type1 = ConductionTypeResolver.ResolveForTone(startPointViewModel.SpeechReadingType);
        var type2 = ConductionTypeResolver.ResolveForTone(endPointViewModel.SpeechReadingType);

        var isNoStart = NoResponseResolver.Resolve(startPointViewModel.SpeechReadingType);
        var isNoEnd = NoResponseResolver.Resolve(endPointViewModel.SpeechReadingType);

        // The segment takes the start point's colour, even when the end point's brush differs.
        var strokeBrush = startPointViewModel.Brush;

        // If either end is a no-response reading, the segment is hidden.
        if (isNoStart | isNoEnd)
            return NoLineStyle;

        // Both points are the same type
        if (type1 == type2) return type2 switch {
            ConductionType.Air or ConductionType.FreeField => Line(strokeBrush), 
            ConductionType.Bone => DottedLine(strokeBrush),
            _ => NoLineStyle
        };
        
        // Mixed conduction types, such as air to bone, get no line.
        return NoLineStyle;
    }

    /// <summary>
    /// Bone segments: WPF dash lengths scale with thickness, so { 2, 2 } at thickness 2 gives
    /// 4-unit dashes and gaps.
    /// </summary>
    private TraceStyle DottedLine(Brush strokeBrush)
    {
        return new TraceStyle
        {
            Effect = traceEffect,
            LineVisible = true,
            StrokeBrush = strokeBrush,
            StrokeDashArray = new double[] { 2, 2 },
            StrokeThickness = 2
        };
    }

    /// <summary>
    /// Air and free-field segments: a solid 2-thick line with the same effect as dotted ones.
    /// </summary>
    private TraceStyle Line(Brush strokeBrush)
    {
        return new TraceStyle
        {
            Effect = traceEffect,
            LineVisible = true,
            StrokeBrush = strokeBrush,
            StrokeThickness = 2
        };
    }
}
