/*
 * Draws a scrolling wave as WPF path markup in SinePath and fades it in or out. The Animation,
 * PlaybackEar and TargetEar properties go through ValidateVisibility, which runs either the "on"
 * storyboard (fade in, then swing OffsetY between -100 and 100) or the "off" storyboard (flatten
 * OffsetY to 0 and fade out). A separate storyboard scrolls OffsetX from 100 to 0 in a loop. It
 * starts in the constructor, is paused when the "off" storyboard completes and resumes in
 * AnimateOn. Changes to OffsetX or OffsetY, and canvas resizes, call RedrawSine, which rebuilds
 * the path from the canvas size, so each animation frame redraws the wave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Globalization;
using ObdeVex.Domain;

namespace ObdeVex.Modules.Audiometer.Controls
{
    /// <summary>
    /// Interaction logic for WaveControl.xaml
    /// </summary>
    public partial class WaveControl : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Switching the animation flag re-evaluates visibility.
        /// </summary>
        public static readonly DependencyProperty AnimationProperty =
           DependencyProperty.Register("Animation", typeof(bool), typeof(WaveControl), new PropertyMetadata
               (false, (depObj, args) =>
               {
                   var ctrl = (depObj as WaveControl);
                   ctrl.ValidateVisibility();
               }
           ));


        /// <summary>
        /// Horizontal phase as a percentage of one canvas width. It redraws only while Animation is
        /// true, so the looping scroll does not rebuild the path once the wave is off.
        /// </summary>
        public static readonly DependencyProperty OffsetXProperty =
           DependencyProperty.Register("OffsetX", typeof(double), typeof(WaveControl), new PropertyMetadata
               (100.0, (depObj, args) =>
               {
                   var ctrl = (depObj as WaveControl);
                   if (ctrl.Animation)
                       ctrl.RedrawSine();
               }
           ));

        /// <summary>
        /// No default is given, so it starts at 0, a flat line. It redraws whatever the Animation
        /// value, so the "off" storyboard's flattening to 0 is still drawn.
        /// </summary>
        public static readonly DependencyProperty OffsetYProperty =
           DependencyProperty.Register("OffsetY", typeof(double), typeof(WaveControl), new PropertyMetadata
               ((depObj, args) =>
               {
                   var ctrl = (depObj as WaveControl);
                   ctrl.RedrawSine();
               }
           ));

        /// <summary>
        /// A change of either ear re-evaluates visibility.
        /// </summary>
        public static readonly DependencyProperty PlaybackEarProperty =
           DependencyProperty.Register("PlaybackEar", typeof(Ear), typeof(WaveControl), new PropertyMetadata
               ((depObj, args) =>
               {
                   var ctrl = (depObj as WaveControl);
                   ctrl.ValidateVisibility();
               }
           ));

        public static readonly DependencyProperty TargetEarProperty =
           DependencyProperty.Register("TargetEar", typeof(Ear), typeof(WaveControl), new PropertyMetadata
               ((depObj, args) =>
               {
                   var ctrl = (depObj as WaveControl);
                   ctrl.ValidateVisibility();
               }
           ));

        /// <summary>
        /// Path markup rebuilt by RedrawSine; it stays empty until the first redraw.
        /// </summary>
        public static readonly DependencyProperty SinePathProperty =
          DependencyProperty.Register("SinePath", typeof(string), typeof(WaveControl), new PropertyMetadata(string.Empty)
          );
        #endregion

        /// <summary>
        /// The wave shows only while Animation is true and the playback ear equals the target ear,
        /// or the target is Both.
        /// </summary>
        private void ValidateVisibility()
        {
            if (Animation)
            {
                if (PlaybackEar == TargetEar || TargetEar == Ear.Both)
                    AnimateOn();
                else
                    AnimateOff();
            }
            else
                AnimateOff();
        }


        public bool Animation
        {
            get { return (bool)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }

        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set { SetValue(OffsetXProperty, value); }
        }

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        public Ear PlaybackEar
        {
            get { return (Ear)GetValue(PlaybackEarProperty); }
            set { SetValue(PlaybackEarProperty, value); }
        }

        public Ear TargetEar
        {
            get { return (Ear)GetValue(TargetEarProperty); }
            set { SetValue(TargetEarProperty, value); }
        }

        public string SinePath
        {
            get { return (string)GetValue(SinePathProperty); }
            set { SetValue(SinePathProperty, value); }
        }
        
        /// <summary>
        /// The signs alternate, so successive curve segments bulge up and down. The array length
        /// also sets the segment width in RedrawSine.
        /// </summary>
        int[] directions = new int[] { 1, -1, 1, -1 }; //array of directions in which the wave is going to go
        /// <summary>
        /// Seconds for one horizontal scroll cycle of OffsetX.
        /// </summary>
        private double xSpeed = 2;
        /// <summary>
        /// Seconds for one OffsetY swing between -100 and 100; half of it is used for each ramp.
        /// </summary>
        private double yInterval = 1.5;

        Storyboard storyboardOff = new Storyboard();
        Storyboard storyboardOn = new Storyboard();
        Storyboard storyboardX = new Storyboard();


        public WaveControl()
        {
            InitializeComponent();
            CreateAnimationOn();
            CreateAnimationOff();
            CreateAnimationX();
            this.canvas.SizeChanged += Canvas_SizeChanged;
            // Scrolling starts right away even when Animation is false. It is paused only after an
            // "off" storyboard completes.
            this.storyboardX.Begin(this);
        }

        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RedrawSine();
        }

        void AnimateOff()
        {
            // Pausing "on" stops the endless OffsetY swing, so the "off" animations take over from
            // the current animated values.
            this.storyboardOn.Pause();
            this.storyboardOff.Begin(this);
        }

        void AnimateOn()
        {
            // Restarting the horizontal scroll is needed because the "off" storyboard's completion
            // paused it.
            this.storyboardOff.Pause();
            this.storyboardX.Resume(this);
            this.storyboardOn.Begin(this);
        }

        void CreateAnimationOff()
        {
            DoubleAnimation yTo = new DoubleAnimation
            {
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(this.yInterval / 2)),
                AutoReverse = false,
                RepeatBehavior = new RepeatBehavior(1.0)
            };

            DoubleAnimation opacityTo = new DoubleAnimation
            {
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.3)),
                AutoReverse = false,
                RepeatBehavior = new RepeatBehavior(1),
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseInOut },
            };

            storyboardOff.Children.Add(yTo);
            storyboardOff.Children.Add(opacityTo);
            // Completed fires after the longest child, the 0.75 s flattening, so scrolling keeps
            // running until the wave is flat.
            storyboardOff.Completed += StoryboardOff_Completed;

            Storyboard.SetTarget(opacityTo, this);
            Storyboard.SetTargetProperty(opacityTo, new PropertyPath(UserControl.OpacityProperty));
            Storyboard.SetTarget(yTo, this);
            Storyboard.SetTargetProperty(yTo, new PropertyPath(WaveControl.OffsetYProperty));
        }

        void CreateAnimationOn()
        {
            // Ramps OffsetY from its current value to -100 in half an interval, so the swing
            // starts smoothly from wherever it was.
            DoubleAnimation y1 = new DoubleAnimation
            {
                To = -100,
                Duration = new Duration(TimeSpan.FromSeconds(this.yInterval / 2)),
                AutoReverse = false,
                RepeatBehavior = new RepeatBehavior(1.0),
                EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut },
            };

            // Starts when y1 ends and swings -100 to 100 and back forever, each way taking
            // yInterval (1.5 s).
            DoubleAnimation y2 = new DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(this.yInterval / 2),
                From = -100,
                To = 100,
                Duration = new Duration(TimeSpan.FromSeconds(this.yInterval)),
                AutoReverse = true,
                RepeatBehavior = RepeatBehavior.Forever,
                EasingFunction = new SineEase { EasingMode = EasingMode.EaseInOut },
            };

            DoubleAnimation opacityTo = new DoubleAnimation
            {
                To = 1,
                Duration = new Duration(TimeSpan.FromSeconds(0.3)),
                AutoReverse = false,
                RepeatBehavior = new RepeatBehavior(1),
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseInOut },
            };

            storyboardOn.Children.Add(y1);
            storyboardOn.Children.Add(y2);
            storyboardOn.Children.Add(opacityTo);

            Storyboard.SetTarget(y1, this);
            Storyboard.SetTarget(y2, this);
            Storyboard.SetTargetProperty(y2, new PropertyPath(WaveControl.OffsetYProperty));
            Storyboard.SetTargetProperty(y1, new PropertyPath(WaveControl.OffsetYProperty));
            Storyboard.SetTarget(opacityTo, this);
            Storyboard.SetTargetProperty(opacityTo, new PropertyPath(UserControl.OpacityProperty));
        }

        void CreateAnimationX()
        {
            // Going from 100 to 0 shifts the path's start point right by one canvas width, which
            // is exactly one up-and-down period, so the loop looks seamless.
            DoubleAnimation x = new DoubleAnimation
            {
                From = 100,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(this.xSpeed)),
                AutoReverse = false,
                RepeatBehavior = RepeatBehavior.Forever,
            };

            storyboardX.Children.Add(x);
            Storyboard.SetTarget(x, this);
            Storyboard.SetTargetProperty(x, new PropertyPath(WaveControl.OffsetXProperty));
        }

        
        void RedrawSine()
        {
            // With four directions this is a quarter of the canvas width, for example 400 / 2 / 2
            // = 100. The path's four segments, each twice this width, span two canvas widths.
            double width = canvas.ActualWidth / (this.directions.Length - 2) / 2;

            List<Point> pts = new List<Point>();

            foreach (var val in this.directions)
            {
                // Both control points sit at mid-segment. Their height is OffsetY percent of half
                // the canvas height; for example OffsetY 100 and height 100 give ±50.
                pts.Add(new Point(width, val * OffsetY * canvas.ActualHeight/200));
                pts.Add(new Point(width, val * OffsetY * canvas.ActualHeight / 200));
                // The relative end point advances one segment width and returns to the baseline,
                // which is the vertical centre.
                pts.Add(new Point(width * 2, 0));
            }
            
            StringBuilder sbSinePath = new StringBuilder();

            // The lowercase commands make each point relative. The start x goes from -4·width
            // (minus one canvas width) at OffsetX 100 to 0 at OffsetX 0, and the start y is the
            // canvas centre. After the single 'c', the point triples repeat the curve command
            // implicitly.
            sbSinePath.Append('m').Append(' ')
                .AppendPoint(new Point(4 * OffsetX * width / 100*-1 , this.canvas.ActualHeight / 2)).Append('c').Append(' ');
            foreach(var pt in pts)
            {
                sbSinePath.AppendPoint(pt);
            }

            this.SinePath = sbSinePath.ToString();
        }

        private void StoryboardOff_Completed(object sender, EventArgs e)
        {
            this.storyboardX.Pause();
        }
    }

    public static class Extension
    {
        /// <summary>
        /// Writes "x,y " with the invariant culture, so the decimal separator is always '.' and
        /// cannot clash with the comma between coordinates.
        /// </summary>
        public static StringBuilder AppendPoint(this StringBuilder sb, Point p)
        {
            sb
                .AppendFormat(CultureInfo.InvariantCulture, "{0}", p.X)
                    .Append(',')
                .AppendFormat(CultureInfo.InvariantCulture, "{0}", p.Y)
                    .Append(' ');
            return sb;
        }
    }
}
