/*
 * Turns a UISlider's 0–1 position into integer steps between a minimum and a maximum, raises a
 * callback when the step changes, and moves the handle onto the step. InitSnap must run before the
 * first Update, because Update reads the slider that InitSnap fetches.
 */
using System;
using UnityEngine;

public class SliderSnapper : MonoBehaviour
{
    int _Diff;
    float _Inter;
    UISlider _UISlider;
    int _Value;
    Action _OnSliderChanged;
    bool _IsChange;
    int _ValueLast = -1;
    int _Min;
    int _Max;

    public int GetCurValue()
    {
        return _Value;
    }

    public void InitSnap(int aMin, int aMax, int aDefaultValue, Action aOnSliderChanged = null)
    {
        _Min = aMin;
        _Max = aMax;
        _UISlider = GetComponent<UISlider>();
        _Diff = aMax - aMin;
        // This is the slider width of one step: min 2 and max 6 give 0.25.
        _Inter = 1.0f / _Diff;
        _OnSliderChanged = aOnSliderChanged;

        // Goes through the setter so the default value is clamped and the handle is snapped.
        value = aDefaultValue;
    }

    public int value
    {
        get
        {
            if (_Value < _Min)
                _Value = _Min;

            if (_Value > _Max)
                _Value = _Max;

            return _Value;
        }

        set
        {
            _Value = value;

            if (_Value < _Min)
                _Value = _Min;

            if (_Value > _Max)
                _Value = _Max;

            // Snap below overwrites _ValueLast, so this flag is what makes the next Update still
            // fire the callback.
            if (_Value != _ValueLast)
                _IsChange = true;

            Snap();
        }
    }

    void Awake()
    {

    }

    void Update()
    {
        // The step count is offset by _Min, so this gives _Min.._Max.
        float CurValue = _UISlider.value / _Inter;
        // Example: with min 2, max 6 and the slider at 0.6, 0.6 divided by 0.25 gives 2.4, which
        // rounds to 2, so the value is 4.
        _Value = Mathf.RoundToInt(CurValue) + _Min;

        // Fires once per change of the step value.
        if (_Value != _ValueLast || _IsChange)
        {
            if (_OnSliderChanged != null)
                _OnSliderChanged();
            _ValueLast = _Value;
        }

        // Only a single touch that ends snaps the handle; a mouse release does not.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                Snap();
            }
        }
        _IsChange = false;
    }

    void Snap()
    {
        if (_UISlider != null)
        {
            // Moves the handle onto the current step.
            _UISlider.value = (_Value - _Min) * _Inter;

            _ValueLast = _Value;
        }
        else
        {
        }
    }
}
