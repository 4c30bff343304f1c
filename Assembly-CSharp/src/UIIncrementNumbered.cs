/*
 * Configures one tick of a scrolling tape. It stores the value, labels the tick only on numbered
 * multiples, places it by whole steps along the parent, and can swap the label for a zero marker
 * at 0.
 */
using UnityEngine;
using TMPro;

public class UIIncrementNumbered : MonoBehaviour
{
  [SerializeField] private TextMeshProUGUI _incrementValue;
  [SerializeField] private GameObject _zeroMarker;
  private Vector3 _positionVector = Vector3.zero;

  public int IncrementValue;

  public void SetIncrementValue(int value, int incrementAmount, int incrementNumbered, float yOffset, bool showZeroMarker = false)
  {
    IncrementValue = value;
    if (_incrementValue != null)
    {
      // With step 10 and numbered 20, the value 40 shows its number and 30 stays blank.
      if (value % incrementNumbered == 0)
      {
        _incrementValue.text = value.ToString();
      }
      else
      {
        _incrementValue.text = "";
      }
    }
    // Integer division places ticks only at whole steps, so 35 with step 10 sits at 3 * yOffset.
    _positionVector.y = yOffset * (value / incrementAmount);
    transform.transform.localPosition = _positionVector;

    if (_zeroMarker != null)
    {
      if (value == 0 & showZeroMarker)
      {
        _incrementValue.text = "";
        _zeroMarker.SetActive(true);
      }
      else
      {
        _zeroMarker.SetActive(false);
      }
    }
  }
}
