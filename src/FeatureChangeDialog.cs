/*
 * Shows a feature-change notice whose body is an optional prefab assigned in the inspector. The
 * prefab is instantiated into the content area when the dialog starts, and Continue hides the
 * dialog.
 */
using UnityEngine;

public class FeatureChangeDialog : AbstractPokerDialog
{

    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.FeatureChange;
        }
    }


    public GameObject featurePrefab;
	public Transform  contentArea;

	

    public void ContinueButtonClicked()
    {
        HideDialog();
    }
 
	
	/// <summary>
	/// Does nothing when no prefab is assigned.
	/// </summary>
	void LoadPrefab(){
		if (featurePrefab != null){
			GameObject go = (GameObject)Instantiate(featurePrefab, transform.position, transform.rotation);
			// With false, local values are kept; zeroing the anchored position and size delta then
			// makes the instance match the rect between its anchors inside contentArea.
			go.transform.SetParent(contentArea,false);
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.anchoredPosition3D = Vector3.zero;
			rt.sizeDelta = Vector2.zero;
		}
		
	}
	
	
	/// <summary>
	/// Runs on Unity's Start, so the content is built when the dialog object first becomes active,
	/// which is after Init.
	/// </summary>
	void Start(){
		LoadPrefab();
	}
}
