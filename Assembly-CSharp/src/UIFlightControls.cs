/*
 * Drives an aircraft instrument display. Other code pushes vertical velocity, roll, pitch,
 * airspeed, altitude and the aircraft transform through write-only properties, and each Update
 * redraws the horizon, two scrolling tapes and the heading panel from them while Active is true.
 * The speed and altitude tapes use pools of tick objects built in OnEnable and destroyed in
 * OnDisable. Each tape scrolls by moving its parent and recycles ticks that leave a window around
 * the current value. Heading is measured against MapNorth.instance.
 */
using UnityEngine;
using TMPro;

public class UIFlightControls : MonoBehaviour
{
  [SerializeField] private int _verticalVelocity;
  [SerializeField] private TextMeshProUGUI _verticalVelocityText;
  [SerializeField] private float _pitch;
  [SerializeField] private float _roll;
  [SerializeField] private GameObject _horizonViewPitch;
  [SerializeField] private GameObject _horizonViewRoll;
  [SerializeField] private GameObject _pitchView;
  [SerializeField] private GameObject _rollView;
  [SerializeField] private GameObject _pitchIncrementsView;
  /// <summary>
  /// Local distance the horizon moves for every ten degrees of pitch.
  /// </summary>
  [SerializeField] private float _pitchTenDegreeIncrement;
  /// <summary>
  /// Extra vertical shift for the pitch ladder, added on top of the horizon's pitch offset.
  /// </summary>
  [SerializeField] private float _pitchIncrementsOffset;

  [SerializeField] private UIIncrementNumbered _airSpeedIncrement;
  [SerializeField] private UIIncrementNumbered _altitudeIncrement;
  private Vector3 _rollVector = Vector3.zero;
  private Vector3 _pitchVector = Vector3.zero;
  private Vector3 _headingPanelVector = Vector3.zero;

  [SerializeField] private Transform _airSpeedIncrementsParent;
  /// <summary>
  /// Vertical spacing between neighbouring speed ticks, one per AIRSPEED_INCREMENT.
  /// </summary>
  [SerializeField] private float _airSpeedYOffset;
  private const int AIRSPEED_NUMBER_INCREMENTS_ONSCREEN = 20;
  private const int AIRSPEED_INCREMENT = 10;
  private const int AIRSPEED_INCREMENT_NUMBERED = 20;
  private Vector3 _airSpeedParentVector;
  /// <summary>
  /// Spare ticks beyond the on-screen count, so each tape pool holds 25 objects.
  /// </summary>
  private const int POOL_BUFFER = 5;
  private UIIncrementNumbered[] _airSpeedIncrements;
  [SerializeField] private int _currentAirSpeed;
  /// <summary>
  /// Value last drawn on the tape. It starts at 0, so a speed of 0 is not redrawn until the speed
  /// changes.
  /// </summary>
  private int _lastKnownAirSpeed;
  [SerializeField] private TextMeshProUGUI _airSpeedText;

  [SerializeField] private Transform _altitudeIncrementsParent;
  [SerializeField] private float _altitudeOffset;
  private const int ALTITUDE_NUMBER_INCREMENTS_ONSCREEN = 20;
  private const int ALTITUDE_INCREMENT = 100;
  private const int ALTITUDE_INCREMENT_NUMBERED = 200;
  private Vector3 _altitudeParentVector;
  private UIIncrementNumbered[] _altitudeIncrements;
  [SerializeField] private int _currentAltitude;
  private int _lastKnownAltitude;
  [SerializeField] private TextMeshProUGUI _altitudeText;

  private float _headingAngle;

  [SerializeField] private Transform _aircraftObject;
  [SerializeField] private Transform _headingPanel;

  /// <summary>
  /// Other code must set this to true before anything is redrawn.
  /// </summary>
  [HideInInspector] public bool Active = false;

  private void OnEnable()
  {
    _verticalVelocityText.text = _verticalVelocity.ToString();
    
    // Speed ticks start at 0, 10, … 240 and sit at index * _airSpeedYOffset along the parent,
    // because SetIncrementValue places each tick at yOffset times value divided by the step.
    _airSpeedIncrements = new UIIncrementNumbered[AIRSPEED_NUMBER_INCREMENTS_ONSCREEN + POOL_BUFFER];
    // Loop starts at 0, so every pool slot is filled.
    for (int index = 0; index < AIRSPEED_NUMBER_INCREMENTS_ONSCREEN + POOL_BUFFER; index++)
    {
      _airSpeedIncrements[index] = Instantiate(_airSpeedIncrement, _airSpeedIncrementsParent, false);
      _airSpeedIncrements[index].SetIncrementValue(
        index * AIRSPEED_INCREMENT,
        AIRSPEED_INCREMENT,
        AIRSPEED_INCREMENT_NUMBERED,
        _airSpeedYOffset
      );
    }
    // The parent's position is cached so later scrolling changes only y and keeps x and z.
    _airSpeedParentVector = _airSpeedIncrementsParent.transform.localPosition;
    _airSpeedText.text = _currentAirSpeed.ToString();

    _altitudeIncrements = new UIIncrementNumbered[ALTITUDE_NUMBER_INCREMENTS_ONSCREEN + POOL_BUFFER];
    // Same start rule as the speed tape.
    for (int index = 0; index < ALTITUDE_NUMBER_INCREMENTS_ONSCREEN + POOL_BUFFER; index++)
    {
      _altitudeIncrements[index] = Instantiate(_altitudeIncrement, _altitudeIncrementsParent, false);
      // Altitude ticks start at 0, 100, … 2400, and the trailing true lets the 0 tick show its
      // zero marker.
      _altitudeIncrements[index].SetIncrementValue(
        index * ALTITUDE_INCREMENT,
        ALTITUDE_INCREMENT,
        ALTITUDE_INCREMENT_NUMBERED,
        _altitudeOffset,
        true
      );
    }
    _altitudeParentVector = _altitudeIncrementsParent.transform.localPosition;
    _altitudeText.text = _currentAltitude.ToString();
  }

  private void OnDisable()
  {
    // Every child of both parents is destroyed, so re-enabling rebuilds both pools from scratch.
    foreach (Transform child in _airSpeedIncrementsParent.transform)
    {
      Destroy(child.gameObject);
    }

    foreach (Transform child in _altitudeIncrementsParent.transform)
    {
      Destroy(child.gameObject);
    }
  }

  private void Update()
  {
    if (Active)
    {
      // If any horizon view reference is missing, the whole frame is skipped, including the tapes
      // and the heading.
      if (_horizonViewPitch == null || _horizonViewRoll == null || _rollView == null || _pitchView == null || _pitchIncrementsView == null)
      {
        return;
      }
      
      UpdateVerticalVelocity();
      UpdateRoll();
      UpdatePitch();
      UpdateAirSpeedIncrements();
      UpdateAltitudeIncrements();
      UpdateHeading();
    }

  }

  public int VerticalVelocity
  {
    set
    {
      _verticalVelocity = value;
    }
  }

  public float Roll
  {
    set
    {
      _roll = value;
    }
  }

  public float Pitch
  {
    set
    {
      _pitch = value;
    }
  }

  public int AirSpeed
  {
    set
    {
      _currentAirSpeed = value;
    }
  }

  public int Altitude
  {
    set
    {
      _currentAltitude = value;
    }
  }

  public Transform AircraftTransform
  {
    set
    {
      _aircraftObject = value;
    }
  }

  private void UpdateVerticalVelocity()
  {
    _verticalVelocityText.text = _verticalVelocity.ToString();
  }

  private void UpdateRoll()
  {
    // The pitch view gets the same z rotation, so the pitch ladder tilts with the roll.
    _rollVector.z = _roll;

    _horizonViewRoll.transform.localEulerAngles = _rollVector;
    _rollView.transform.localEulerAngles = _rollVector;
    _pitchView.transform.localEulerAngles = _rollVector;
  }

  private void UpdatePitch()
  {
    // Example: pitch 5 with 40 units per ten degrees gives y = -20, so the horizon moves down as
    // the nose rises.
    _pitchVector.y = -(_pitch * (_pitchTenDegreeIncrement / 10));
    _horizonViewPitch.transform.localPosition = _pitchVector;
    _pitchVector.y += _pitchIncrementsOffset;
    _pitchIncrementsView.transform.localPosition = _pitchVector;
  }

  private void UpdateAirSpeedIncrements()
  {
    // Nothing is redrawn while the speed equals the last drawn value.
    if (_currentAirSpeed == _lastKnownAirSpeed)
    {
      return;
    }

    _airSpeedText.text = _currentAirSpeed.ToString();

    // Moving the parent down by speed times a tenth of the spacing puts the current speed at the
    // parent's origin. At speed 37 and spacing 30, y = -111, which lies between tick 30 (at 90)
    // and tick 40 (at 120).
    _airSpeedParentVector.y = -_currentAirSpeed * (_airSpeedYOffset / 10);
    _airSpeedIncrementsParent.transform.localPosition = _airSpeedParentVector;

    // The first pass shows ticks whose values fall inside the window around the nearest increment
    // and hides the rest, which frees them for reuse.
    for (int index = 0; index < _airSpeedIncrements.Length; index++)
    {
      int checkValue = _airSpeedIncrements[index].IncrementValue;
      if (checkValue >= NearestAirSpeedIncrement() - ALTITUDE_INCREMENT && checkValue <= NearestAirSpeedIncrement() + ALTITUDE_INCREMENT)
      {
        _airSpeedIncrements[index].gameObject.SetActive(true);
      }
      else
      {
        _airSpeedIncrements[index].gameObject.SetActive(false);
      }
    }

    // The second pass fills each missing step in the window with a hidden pooled tick and skips
    // values below zero.
    for (int index = NearestAirSpeedIncrement() - ALTITUDE_INCREMENT; index < NearestAirSpeedIncrement() + ALTITUDE_INCREMENT; index += AIRSPEED_INCREMENT)
    {
      if (index >= 0 && !AirSpeedIncrementExists(index))
      {
        UIIncrementNumbered newIncrement = GetInactiveAirSpeedIncrement();
        newIncrement.gameObject.SetActive(true);
        newIncrement.SetIncrementValue(
          index,
          AIRSPEED_INCREMENT,
          AIRSPEED_INCREMENT_NUMBERED,
          _airSpeedYOffset
        );
      }
    }

    // Storing the speed only after the redraw lets later frames skip the work when nothing has
    // changed.
    _lastKnownAirSpeed = _currentAirSpeed;
  }

  /// <summary>
  /// Searches the whole pool. Ticks inside the window were already shown by the first pass, so a
  /// match means that step is on screen.
  /// </summary>
  private bool AirSpeedIncrementExists(int increment)
  {
    for (int index = 0; index < _airSpeedIncrements.Length; index++)
    {
      if (_airSpeedIncrements[index].IncrementValue == increment)
      {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Returns the first hidden tick in pool order.
  /// </summary>
  private UIIncrementNumbered GetInactiveAirSpeedIncrement()
  {
    for (int index = 0; index < _airSpeedIncrements.Length; index++)
    {
      if (!_airSpeedIncrements[index].gameObject.activeSelf)
      {
        return _airSpeedIncrements[index];
      }
    }
    return null;
  }

  private int NearestAirSpeedIncrement()
  {
    // Integer division floors positive speeds to a multiple of 10, so 37 becomes 30.
    return _currentAirSpeed / AIRSPEED_INCREMENT * AIRSPEED_INCREMENT;
  }

  private void UpdateAltitudeIncrements()
  {
    if (_currentAltitude == _lastKnownAltitude)
    {
      return;
    }

    _altitudeText.text = _currentAltitude.ToString();

    // Scrolls the same way as the speed tape, but one altitude spacing covers 100 units, so
    // altitude is divided by 100.
    _altitudeParentVector.y = -_currentAltitude * (_altitudeOffset / 100);
    _altitudeIncrementsParent.transform.localPosition = _altitudeParentVector;

    for (int index = 0; index < _altitudeIncrements.Length; index++)
    {
      int checkValue = _altitudeIncrements[index].IncrementValue;
      // The window spans ten steps either side. At altitude 2350 the nearest step is 2300, so
      // ticks from 1300 to 3300 stay shown.
      if (checkValue >= NearestAltitudeIncrement() - 10 * ALTITUDE_INCREMENT && checkValue <= NearestAltitudeIncrement() + 10 * ALTITUDE_INCREMENT)
      {
        _altitudeIncrements[index].gameObject.SetActive(true);
      }
      else
      {
        _altitudeIncrements[index].gameObject.SetActive(false);
      }
    }

    // The fill loop stops below its upper bound, so in the same example it covers 1300 through
    // 3200.
    for (int index = NearestAltitudeIncrement() - 10 * ALTITUDE_INCREMENT; index < NearestAltitudeIncrement() + 10 * ALTITUDE_INCREMENT; index += ALTITUDE_INCREMENT)
    {
      if (!AltitudeIncrementExists(index))
      {
        UIIncrementNumbered newIncrement = GetInactiveAltitudeIncrement();
        newIncrement.gameObject.SetActive(true);
        newIncrement.SetIncrementValue(
          index,
          ALTITUDE_INCREMENT,
          ALTITUDE_INCREMENT_NUMBERED,
          _altitudeOffset,
          true
        );
      }
    }

    _lastKnownAltitude = _currentAltitude;
  }

  private bool AltitudeIncrementExists(int increment)
  {
    for (int index = 0; index < _altitudeIncrements.Length; index++)
    {
      if (_altitudeIncrements[index].IncrementValue == increment)
      {
        return true;
      }
    }
    return false;
  }

  private UIIncrementNumbered GetInactiveAltitudeIncrement()
  {
    for (int index = 0; index < _altitudeIncrements.Length; index++)
    {
      if (!_altitudeIncrements[index].gameObject.activeSelf)
      {
        return _altitudeIncrements[index];
      }
    }
    return null;
  }

  private int NearestAltitudeIncrement()
  {
    // Floors to a multiple of 100, so 2350 becomes 2300.
    return _currentAltitude / ALTITUDE_INCREMENT * ALTITUDE_INCREMENT;
  }

  private void UpdateHeading()
  {
    // Heading needs both the aircraft and a MapNorth instance; without either, the panel keeps its
    // last rotation.
    if (_aircraftObject == null || MapNorth.instance == null)
    {
      return;
    }

    // The angle is the aircraft's yaw minus north's yaw. With north at 0 and the aircraft at 90,
    // the panel turns to z = 90.
    _headingAngle = -(MapNorth.instance.transform.eulerAngles.y - _aircraftObject.transform.eulerAngles.y);
    _headingPanelVector.z = _headingAngle;
    _headingPanel.localEulerAngles = _headingPanelVector;
  }
}
