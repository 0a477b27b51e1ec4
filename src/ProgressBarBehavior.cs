/*
 * An attached WPF property that, when set to true on a ProgressBar, animates each value change
 * instead of letting it jump. Setting it subscribes the bar's ValueChanged event, and setting it
 * to false unsubscribes it. Each change starts a one-second ease-in-out DoubleAnimation from the
 * old value to the new one. When the animation completes, its clock is removed so the bar shows
 * its underlying value again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace MiningTimer
{
    public class ProgressBarBehavior
    {
        /// <summary>
        /// Defaults to false; the callback runs only when the value actually changes, so repeating
        /// the same setting does not add a second handler.
        /// </summary>
        public static DependencyProperty AnimateOnValueChangeProperty = DependencyProperty.RegisterAttached
                ("AnimateOnValueChange", typeof(bool), typeof(ProgressBarBehavior),  new UIPropertyMetadata(false, OnAnimateOnValueChangeChanged));

        public static bool GetAnimateOnValueChange(ProgressBar progressBar)
        {
            return (bool)progressBar.GetValue(AnimateOnValueChangeProperty);
        }

        public static void SetAnimateOnValueChange(ProgressBar progressBar, bool value)
        {
            progressBar.SetValue(AnimateOnValueChangeProperty, value);
        }

        private static void OnAnimateOnValueChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ProgressBar progressBar = d as ProgressBar;
            if (progressBar == null) return;
            if (!(e.NewValue is bool)) return;
            if ((bool)e.NewValue)
            {
                progressBar.ValueChanged += ProgressBar_ValueChanged;
            }
            else
            {
                progressBar.ValueChanged -= ProgressBar_ValueChanged;
            }
        }

        private static void ProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ProgressBar progressBar = sender as ProgressBar;
            if (progressBar != null)
            {
                // While an animation runs, further changes start no new one; the running animation
                // finishes toward its old target, and the bar then shows the latest base value.
                if (progressBar.HasAnimatedProperties) return;
            }
            DoubleAnimation animation = new DoubleAnimation(e.OldValue, e.NewValue,
                                                            new Duration(TimeSpan.FromSeconds(1)),
                                                            FillBehavior.Stop)
            {
                // Set ease in and out
                EasingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseInOut }
            };
            animation.Completed += Animation_Completed;
            progressBar.BeginAnimation(RangeBase.ValueProperty, animation);
            e.Handled = true;
        }

        private static void Animation_Completed(object sender, EventArgs e)
        {
            AnimationClock clock = sender as AnimationClock;
            if (clock != null)
            {
                // Removing the clock detaches the finished animation from ValueProperty, so
                // HasAnimatedProperties is cleared for the next change.
                clock.Controller.Remove();
            }
        }
    }
}
