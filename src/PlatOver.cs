/*
 * Registers itself as Instance and shows or hides its object on request.
 */
using UnityEngine;

public class PlatOver : MonoBehaviour {
    public static PlatOver Instance = null;

    private void Awake()
    {
        Instance = this;
    }

    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }
}
