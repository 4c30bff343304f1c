/*
 * Keeps a single static instance whose transform is the north reference for the heading panel; a
 * duplicate destroys its whole GameObject, and the preview compass is hidden at runtime.
 */
using UnityEngine;

public class MapNorth : MonoBehaviour
{
  [SerializeField] private GameObject _previewCompass;
  public static MapNorth instance;

  private void Awake()
  {
    if (instance == null)
    {
      instance = this;
    }
    else if (instance != this)
    {
      Destroy(gameObject);
    }

    if (_previewCompass != null)
    {
      _previewCompass.SetActive(false);
    }
  }
}
