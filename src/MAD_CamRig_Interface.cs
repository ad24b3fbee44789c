using UnityEngine;
using UnityEngine.UI;

/// <summary> 
/// attach this to your canvas to have a full fledged camrig with text support to fly from one point to another.
/// </summary>
public class MAD_CamRig_Interface : MonoBehaviour
{
    /// <summary>
    /// Parent of the generated buttons; UpdateList destroys all its children before rebuilding
    /// them.
    /// </summary>
    public RectTransform ButtonPanel;
    public Text CamPosButton;
    public Camera UICam;


    private void OnValidate()
    {
        UpdateList();

    }
    public void UpdateList()
    {
        //delete all children first; this will call ondestroy.
        foreach (Transform childTransform in ButtonPanel)
        {
            Destroy(childTransform.gameObject);
        }
        foreach (CamPos SavedObject in GetComponent<MAD_CamRig>().SavedPositions)
        {
            // create a new text object
            GameObject PosButton = Instantiate(CamPosButton.gameObject, ButtonPanel.transform);
            PosButton.GetComponentInChildren<Text>().text = SavedObject.name;
            // Copied into a local so each listener keeps its own index; with duplicate entries
            // IndexOf returns the first match.
            int temp = GetComponent<MAD_CamRig>().SavedPositions.IndexOf(SavedObject);
            Debug.Log(temp);
            // The button loads by index, so reordering the rig's list changes where an existing
            // button goes until UpdateList runs again.
            PosButton.GetComponent<Button>().onClick.AddListener(() => GetComponent<MAD_CamRig>().LoadPosition(temp));
        }
    }
}
