/*
 * Drives a model viewer over a three-level hierarchy under models: upper models, their groups such
 * as Raw, Smooth or Polished, and the individual models inside each group. The main dropdown lists
 * upper models. Picking one rebuilds the raw dropdown from that model's Raw group, enables the
 * smooth and polish buttons where matching groups exist, and shows one raw model. Each load first
 * deactivates every leaf, so at most one leaf model is active. updateInfo then fills the three
 * labels from that model's mesh and two lookup tables. The lower-model lookups rely on the shared
 * selectedUpperModel field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class ModelManager : MonoBehaviour
{
	/// <summary>
	/// Root whose children are the upper models; its child order sets the order of the main
	/// dropdown options, and the child names are the lookup keys.
	/// </summary>
	public GameObject models;
	public TMP_Dropdown mainDropdown;
	public TMP_Dropdown rawDropDown;
	/// <summary>
	/// Upper model picked in the main dropdown; it must be set before any lower-model lookup, since
	/// those search inside it.
	/// </summary>
	private GameObject selectedUpperModel;
	/// <summary>
	/// The leaf model that is currently active; updateInfo reads its mesh and its names.
	/// </summary>
	private GameObject selectedSpecificModel;
	
	public TMP_Text FileSize;
	public TMP_Text VertexCount;
	public TMP_Text TextureSize;
	
	public Button smoothButton;
	public Button polishButton;
	
	private void Start()
	{		
		// Everything is hidden before the first load so only the model picked below is shown; the
		// first load is called directly, and the listener added afterwards handles later changes.
		deactivateModels();
		fillMainDropDown(mainDropdown);
		LoadUpperModel(mainDropdown);
		
		mainDropdown.onValueChanged.AddListener(delegate {LoadUpperModel(mainDropdown);});
	}
	
	private void fillMainDropDown(TMP_Dropdown dropdown){
		dropdown.ClearOptions();
		List<string> modelNames = new List<string>();
		// Options follow child order, so option i names child i. LoadUpperModel still resolves by
		// text, so if names are duplicated the first matching child wins.
		for(int i=0; i<models.transform.childCount; i++){
			modelNames.Add(models.transform.GetChild(i).gameObject.name);
		}

		foreach (string modelName in modelNames){
			dropdown.options.Add(new TMP_Dropdown.OptionData() { text = modelName });
		}
		dropdown.RefreshShownValue();
	}
	
	/// <summary>
	/// Only the third level is turned off; upper models and their groups stay active, so activating
	/// one leaf is enough to show it.
	/// </summary>
	private void deactivateModels(){
		for(int i=0; i<models.transform.childCount; i++){
			GameObject upperModel = models.transform.GetChild(i).gameObject;
			for(int j=0; j<upperModel.transform.childCount; j++){
				GameObject type = upperModel.transform.GetChild(j).gameObject;
				for(int k=0; k<type.transform.childCount; k++){
					type.transform.GetChild(k).gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void LoadUpperModel(TMP_Dropdown selection){
		deactivateModels();
		string selectedModel = selection.options[selection.value].text;
		selectedUpperModel = returnSelectedUpperModel(selectedModel);
		// Both buttons start disabled and are re-enabled only if the new upper model has a child
		// named Polished or Smooth, so neither carries over from the previous model.
		smoothButton.interactable = false;
		polishButton.interactable = false;
		// Must follow the assignment above, because it searches the new selectedUpperModel's
		// children and then shows the raw model at the raw dropdown's current value.
		updateRawDropdown();
		for(int i=0; i<selectedUpperModel.transform.childCount; i++){
			if(selectedUpperModel.transform.GetChild(i).name == "Polished"){
				polishButton.interactable = true;
			}
			if(selectedUpperModel.transform.GetChild(i).name == "Smooth"){
				smoothButton.interactable = true;
			}
		}
	}
	
	/// <summary>
	/// Returns the first child of models whose name equals the selection, or logs and returns null
	/// if none does; the dropdown names come from these same children, so a match is expected.
	/// </summary>
	private GameObject returnSelectedUpperModel(string selection){
		for(int i=0; i<models.transform.childCount; i++){
			if(models.transform.GetChild(i).gameObject.name == selection){
				return models.transform.GetChild(i).gameObject;
			}
		}
		Debug.Log("DID NOT FIND SELECTED UPPER MODEL");
		return null;
	}

	private void updateRawDropdown(){
		// Expects the upper model to have a child named Raw; only the first such child is used.
		GameObject rawModels = null;
		for(int i=0; i<selectedUpperModel.transform.childCount; i++){
			if(selectedUpperModel.transform.GetChild(i).gameObject.name == "Raw"){
				rawModels = selectedUpperModel.transform.GetChild(i).gameObject;
				break;
			} 
		}
		rawDropDown.ClearOptions();
		// Options are numbered by position starting at 1: a Raw group with three children gives
		// Toor 1, Toor 2 and Toor 3, which map to child indices 0 to 2.
		for(int i=0; i<rawModels.transform.childCount; i++){
			rawDropDown.options.Add(new TMP_Dropdown.OptionData() { text = "Toor " + (i+1)});
		}
		rawDropDown.RefreshShownValue();
		// Shows a raw model right away so the viewer is not left empty after switching upper
		// models.
		LoadSpecificmodel(rawDropDown, rawModels);
		
		// The previous object's listener is removed, so a raw selection runs LoadSpecificmodel once.
		rawDropDown.onValueChanged.RemoveAllListeners();
		rawDropDown.onValueChanged.AddListener(delegate {LoadSpecificmodel(rawDropDown, rawModels);});
	}
	
	/// <summary>
	/// Hides all leaves, activates the Raw child at the dropdown's index, then refreshes the
	/// labels.
	/// </summary>
	public void LoadSpecificmodel(TMP_Dropdown dropdown, GameObject rawModels){
		deactivateModels();
		selectedSpecificModel = returnSelectedLowerModel(dropdown.value, rawModels);
		selectedSpecificModel.SetActive(true);
		
		updateInfo();
	}
	
	/// <summary>
	/// For a group such as Smooth or Polished, only the group's first child is shown; choice must
	/// name an existing child of the selected upper model.
	/// </summary>
	public void LoadSpecificmodelSpecial(string choice){
		deactivateModels();
		selectedSpecificModel = returnSelectedLowerModelSpecial(choice);
		selectedSpecificModel.SetActive(true);
		
		updateInfo();
	}
	
	/// <summary>
	/// Resolves through selectedUpperModel's Raw child by index, so the index must be below that
	/// group's child count.
	/// </summary>
	private GameObject returnSelectedLowerModel(int selection, GameObject rawModels){
		return selectedUpperModel.transform.Find("Raw").GetChild(selection).gameObject;
	}
	
	private GameObject returnSelectedLowerModelSpecial(string choice){
		return selectedUpperModel.transform.Find(choice).GetChild(0).gameObject;
	}
	
	/// <summary>
	/// The active model needs a child named default with a MeshFilter. The lookup key joins the
	/// upper, group and leaf names with underscores: upper Rock_1, group Raw and leaf
	/// textured_output give Rock_1_Raw_textured_output.
	/// </summary>
	private void updateInfo(){
		VertexCount.text = "Tippude arv: " + selectedSpecificModel.transform.Find("default").GetComponent<MeshFilter>().mesh.vertexCount;
		FileSize.text = "Mudeli suurus: " + getFileSize(selectedUpperModel.name + "_" + selectedSpecificModel.transform.parent.name + "_" + selectedSpecificModel.name) + "MB";
		TextureSize.text = "Tekstuuri suurus: " + getTextureSize(selectedUpperModel.name + "_" + selectedSpecificModel.transform.parent.name + "_" + selectedSpecificModel.name) + "MB";
	}
	
	/// <summary>
	/// Maps the key built in updateInfo to a size string shown in MB; for example,
	/// Rock_1_Polished_polished gives 0.3, and any key not listed gives NaN.
	/// </summary>
	private string getFileSize(string nimi){
		string fileSize = "";
		switch(nimi){
			case "Bench_1_Raw_textured_output":
				fileSize = "34.9";
				break;
			case "Bench_1_Raw_textured_output (1)":
				fileSize = "23.6";
				break;
			case "Bench_2_Raw_textured_output":
				fileSize = "48.9";
				break;
			case "Drench_Raw_textured_output":
				fileSize = "27.1";
				break;
			case "Drench_Raw_textured_output (1)":
				fileSize = "36.3";
				break;
			case "Path_Raw_textured_output":
				fileSize = "131.2";
				break;
			case "PavementPlantBox_Raw_textured_output":
				fileSize = "20.9";
				break;
			case "PavementPlantBox_Raw_textured_output (1)":
				fileSize = "19.3";
				break;
			case "PlantBox_Raw_textured_output":
				fileSize = "41.1";
				break;
			case "Rock_1_Raw_textured_output":
				fileSize = "6.3";
				break;
			case "Rock_1_Raw_textured_output (1)":
				fileSize = "6.2";
				break;
			case "Rock_1_Smooth_smooth":
				fileSize = "2.0";
				break;
			case "Rock_1_Polished_polished":
				fileSize = "0.3";
				break;
			case "Rock_2_Raw_textured_output":
				fileSize = "30.5";
				break;
			case "Rock_2_Raw_textured_output (1)":
				fileSize = "26.5";
				break;
			case "Rock_3_Raw_textured_output":
				fileSize = "14.9";
				break;
			case "RockPile_Raw_textured_output":
				fileSize = "53.8";
				break;
			case "SmallBush_Raw_textured_output":
				fileSize = "39.0";
				break;
			case "SmallTree_1_Raw_textured_output":
				fileSize = "8.1";
				break;
			case "Stump_1_Raw_textured_output":
				fileSize = "7.9";
				break;
			case "Stump_1_Raw_textured_output (1)":
				fileSize = "12.0";
				break;
			case "Stump_1_Smooth_smooth":
				fileSize = "8.7";
				break;
			case "Stump_2_Raw_textured_output":
				fileSize = "14.8";
				break;
			case "Stump_2_Raw_textured_output (1)":
				fileSize = "9.4";
				break;
			case "TrashCanGreen_Raw_textured_output":
				fileSize = "18.8";
				break;
			case "TrashCanGreen_Raw_textured_output (1)":
				fileSize = "22.1";
				break;
			case "TrashCanGreen_Raw_textured_output (2)":
				fileSize = "19.6";
				break;
			default:
				fileSize = "NaN";
				break;
		}
		
		return fileSize;
	}
	
		/// <summary>
		/// Uses the same keys as getFileSize but returns the texture size;
		/// Rock_1_Raw_textured_output gives 5.1, and unlisted keys give NaN.
		/// </summary>
		private string getTextureSize(string nimi){
		string textureSize = "";
		switch(nimi){
			case "Bench_1_Raw_textured_output":
				textureSize = "14.8";
				break;
			case "Bench_1_Raw_textured_output (1)":
				textureSize = "7.5";
				break;
			case "Bench_2_Raw_textured_output":
				textureSize = "19.4";
				break;
			case "Drench_Raw_textured_output":
				textureSize = "7.2";
				break;
			case "Drench_Raw_textured_output (1)":
				textureSize = "16.5";
				break;
			case "Path_Raw_textured_output":
				textureSize = "24.1";
				break;
			case "PavementPlantBox_Raw_textured_output":
				textureSize = "9.1";
				break;
			case "PavementPlantBox_Raw_textured_output (1)":
				textureSize = "6.9";
				break;
			case "PlantBox_Raw_textured_output":
				textureSize = "9.9";
				break;
			case "Rock_1_Raw_textured_output":
				textureSize = "5.1";
				break;
			case "Rock_1_Raw_textured_output (1)":
				textureSize = "5.9";
				break;
			case "Rock_1_Smooth_smooth":
				textureSize = "5.1";
				break;
			case "Rock_1_Polished_polished":
				textureSize = "5.1";
				break;
			case "Rock_2_Raw_textured_output":
				textureSize = "11.0";
				break;
			case "Rock_2_Raw_textured_output (1)":
				textureSize = "9.4";
				break;
			case "Rock_3_Raw_textured_output":
				textureSize = "7.5";
				break;
			case "RockPile_Raw_textured_output":
				textureSize = "31.2";
				break;
			case "SmallBush_Raw_textured_output":
				textureSize = "10.0";
				break;
			case "SmallTree_1_Raw_textured_output":
				textureSize = "3.3";
				break;
			case "Stump_1_Raw_textured_output":
				textureSize = "5.6";
				break;
			case "Stump_1_Raw_textured_output (1)":
				textureSize = "8.4";
				break;
			case "Stump_1_Smooth_smooth":
				textureSize = "5.6";
				break;
			case "Stump_2_Raw_textured_output":
				textureSize = "5.7";
				break;
			case "Stump_2_Raw_textured_output (1)":
				textureSize = "6.8";
				break;
			case "TrashCanGreen_Raw_textured_output":
				textureSize = "3.4";
				break;
			case "TrashCanGreen_Raw_textured_output (1)":
				textureSize = "4.5";
				break;
			case "TrashCanGreen_Raw_textured_output (2)":
				textureSize = "5.0";
				break;
			default:
				textureSize = "NaN";
				break;
		}
		
		return textureSize;
	}
	
	
}
