/*
 * Toggles between two camera objects: CameraView(0) shows cam1 and hides cam2, CameraView(1) does
 * the reverse, and any other value changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class GUIHandler : MonoBehaviour
{
    Dropdown m_Dropdown;
    public Text m_Text;

    public GameObject cam1;
    public GameObject cam2;

    public void CameraView(int change) {

        switch (change)
        {
            case 0:
                cam1.SetActive(true);
                cam2.SetActive(false);
                break;
            case 1:
                cam1.SetActive(false);
                cam2.SetActive(true);
                break;
        }
    }

}
