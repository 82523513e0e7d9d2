/*
 * Keeps the camera object across scene loads and, at Start, scales the background texture to the
 * screen's pixel width and height.
 */
using UnityEngine;

public class MainCameraManager : MonoBehaviour
{
    [SerializeField]
    private Camera   m_Camera;

    [SerializeField]
    private UITexture   m_BgTexture;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Transform t = m_BgTexture.transform;
        t.localScale = new Vector3( Screen.width, Screen.height, 1 );
    }
}
