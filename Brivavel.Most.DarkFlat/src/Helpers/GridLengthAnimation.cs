/*
 * Animates a GridLength property between From and To by linear interpolation on the clock's
 * progress, yielding pixel lengths; Freezable cloning goes through CreateInstanceCore.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Brivavel.Most.DarkFlat.Helpers;

public class GridLengthAnimation : AnimationTimeline
{
    public static readonly DependencyProperty FromProperty = DependencyProperty.Register(
        "From", typeof(GridLength), typeof(GridLengthAnimation));

    public static readonly DependencyProperty ToProperty = DependencyProperty.Register(
        "To", typeof(GridLength), typeof(GridLengthAnimation));

    public GridLength From
    {
        get { return (GridLength)GetValue(FromProperty); }
        set { SetValue(FromProperty, value); }
    }

    public GridLength To
    {
        get { return (GridLength)GetValue(ToProperty); }
        set { SetValue(ToProperty, value); }
    }

    /// <summary>
    /// Tells WPF this timeline can only animate properties of type GridLength.
    /// </summary>
    public override Type TargetPropertyType => typeof(GridLength);

    public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue,
        AnimationClock animationClock)
    {
        GridLength fromLength = (GridLength)GetValue(FromProperty);
        GridLength toLength = (GridLength)GetValue(ToProperty);

        if (fromLength.GridUnitType != toLength.GridUnitType)
            return toLength; // Невозможно анимировать переход между разными типами GridLength

        double fromValue = fromLength.Value;
        double toValue = toLength.Value;


        // Возвращаем интерполированное значение GridLength в пикселях
        if (fromValue > toValue)
        {
            return new GridLength(
                (1 - animationClock.CurrentProgress.GetValueOrDefault()) * (fromValue - toValue) + toValue,
                GridUnitType.Pixel);
        }
        // A null progress counts as 0, so the result is From.
        return new GridLength(animationClock.CurrentProgress.GetValueOrDefault() * (toValue - fromValue)  + fromValue ,
            GridUnitType.Pixel);
    }

    /// <summary>
    /// Freezable needs this to create new instances when the animation is cloned.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
        return new GridLengthAnimation();
    }
}
