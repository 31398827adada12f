/*
 * Mirrors a Slider and an InputField into each other. Moving the slider writes a rounded number
 * into the text, and a typed number is clamped to the slider's range and pushed back to the
 * slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberSlider : MonoBehaviour
{
	[SerializeField] private Slider slider;
	[SerializeField] private InputField inputField;
	[SerializeField] private int fieldDecimalPrecision = 1;
	private int convertFactor;
	
	private bool ignoreNext;
	
	private void Start()
	{
		// A precision of 1 gives 10, so a slider value of 3.14159 is shown as Round(31.4159) / 10
		// = 3.1.
		convertFactor = (int)Mathf.Pow(10, fieldDecimalPrecision);
		OnSliderChanged();
	}
	
	public void OnSliderChanged()
	{
		if (ignoreNext) {
			ignoreNext = false;
			return;
		}
		
		float effectiveVal = Mathf.Round(slider.value * convertFactor) / convertFactor;
		inputField.text = effectiveVal.ToString();
	}
	
	public void OnInputFieldChanged()
	{
		float val = GetValue();
		
		float finalVal = Mathf.Min(val, slider.maxValue);
		finalVal = Mathf.Max(finalVal, slider.minValue);
		
		// Setting slider.value raises OnSliderChanged only when the value changes. This flag keeps
		// that call from overwriting the text just entered.
		ignoreNext = finalVal != slider.value;
		slider.value = finalVal;
	}
	
	public float GetValue()
	{
		// Text that is not a number makes float.Parse throw.
		return float.Parse(inputField.text);
	}
	
	/// <summary>
	/// The text is written first, so the slider is then moved through the same clamp as typed
	/// input.
	/// </summary>
	public void SetValue(float value)
	{
		inputField.text = value.ToString();
		OnInputFieldChanged();
	}
}
