/*
 * Starts the main camera's field of view at 50 degrees and widens it by half a degree per second.
 */
using UnityEngine;

public class CameraField : MonoBehaviour
{    
    private float m_FieldOfView;

    private void Start ()
    {
        m_FieldOfView = 50;
    }

    private void Update ()
    {
        Camera.main.fieldOfView = m_FieldOfView;
        m_FieldOfView += Time.deltaTime * 0.5f;
    }
}
