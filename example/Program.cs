// The host: plays the Unity player's part for the scripts in src/. It builds the scene in code, as a
// scene file and its inspector would, starts ModelManager, then runs one frame a line of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Makes float.Parse of command numbers and the F2 formats in Screen use '.' whatever the machine's
// locale is.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Viewer viewer = Viewer.Build(File.ReadAllLines(args[0]));
bool quit = false;
// The loop checks quit before reading again, so the frame that quits still prints its screen, and
// then the program stops.
Application.quitting += () => quit = true;
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
	viewer.Frame(line);
	Console.WriteLine(viewer.Screen() + "\n");
}

public class Viewer
{
	public GameObject models;
	public ModelManager modelManager;
	public OrbitalCamera orbitalCamera;
	public EventSystem eventSystem;
	public Button resetButton;

	/// <summary>
	/// The whole scene: the models from "Object/Group/Scan N" lines, each scan with a "default"
	/// child holding a blank mesh of N vertices, the UI, the camera and its pivot. Starts ModelManager.
	/// </summary>
	public static Viewer Build(string[] modelLines)
	{
		Viewer viewer = new Viewer { models = new GameObject("Models") };
		foreach (string line in modelLines)
		{
			// The last space splits the name from the count, because scan names may hold spaces:
			// "Rock_1/Raw/textured_output (1) 1150" gives the path "Rock_1/Raw/textured_output
			// (1)" and 1150. A line with no space (a blank one too) makes Substring throw.
			int space = line.LastIndexOf(' ');
			Transform scan = viewer.models.transform;
			foreach (string name in line.Substring(0, space).Split('/'))
				scan = scan.Find(name) ?? Child(scan, name);
			// The vertices are all zero; only the array's length counts, as the mesh's
			// vertexCount.
			Child(scan, "default").gameObject.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[int.Parse(line.Substring(space + 1))] };
		}

		ModelManager manager = viewer.modelManager = Add<ModelManager>("ModelManager");
		manager.models = viewer.models;
		manager.mainDropdown = Add<TMP_Dropdown>("MainDropdown");
		manager.rawDropDown = Add<TMP_Dropdown>("RawDropdown");
		manager.FileSize = Add<TMP_Text>("FileSize");
		manager.VertexCount = Add<TMP_Text>("VertexCount");
		manager.TextureSize = Add<TMP_Text>("TextureSize");
		manager.smoothButton = Add<Button>("SmoothButton");
		manager.polishButton = Add<Button>("PolishButton");
		// The group names match the group folders in the model lines, such as Rock_1/Smooth.
		manager.smoothButton.onClick.AddListener(() => manager.LoadSpecificmodelSpecial("Smooth"));
		manager.polishButton.onClick.AddListener(() => manager.LoadSpecificmodelSpecial("Polished"));
		// The stub's static current is set only here, so the camera must be built after this line
		// to find the event system.
		EventSystem.current = viewer.eventSystem = Add<EventSystem>("EventSystem");

		OrbitalCamera camera = viewer.orbitalCamera = Add<OrbitalCamera>("Main Camera");
		camera.cameraPosition = new GameObject("CameraPosition");
		// With Time.deltaTime 0.02 this gives 500 × 0.02 = 10 degrees of turn per unit of mouse
		// axis, 50 × 0.02 = 1 unit of pan per unit of axis, and 1 unit of zoom per wheel notch.
		camera.cameraDistance = 5;
		camera.cameraDistanceModifier = 50;
		camera.panModifier = 50;
		camera.rotationModifier = 500;
		viewer.resetButton = Add<Button>("ResetButton");
		viewer.resetButton.onClick.AddListener(camera.resetCamera);
		Time.deltaTime = 0.02f;

		// Start goes out only after every field above is wired. Only ModelManager gets Start; the
		// camera only ever gets Update.
		manager.gameObject.SendMessage("Start");
		return viewer;
	}

	private static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

	private static Transform Child(Transform parent, string name)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent;
		return child;
	}

	/// <summary>
	/// One frame: the input that the command stands for, the UI action it delivers, then
	/// OrbitalCamera's Update.
	/// </summary>
	public void Frame(string command)
	{
		// Keys, axes and the wheel are cleared every frame, so an orbit or pan command moves the
		// camera for that one frame only.
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Input.keysHeld.Clear();
		Input.mouseX = Input.mouseY = 0;
		Input.mouseScrollDelta = new Vector2(0, 0);
		// An empty line gives null, and an unknown word matches no case: either way the frame only
		// runs the camera's Update.
		switch (words.FirstOrDefault())
		{
			// The stub dropdown clamps the index and raises onValueChanged only when the option
			// changes, so picking the current object again does nothing.
			case "object": modelManager.mainDropdown.value = int.Parse(words[1]); break;
			case "raw": modelManager.rawDropDown.value = int.Parse(words[1]); break;
			case "smooth": Click(modelManager.smoothButton); break;
			case "polish": Click(modelManager.polishButton); break;
			case "reset": Click(resetButton); break;
			case "orbit": Drag(KeyCode.Mouse0, words); break;
			case "pan": Drag(KeyCode.Mouse1, words); break;
			case "scroll": Input.mouseScrollDelta = new Vector2(0, float.Parse(words[1])); break;
			// Unlike the input above, this flag is not cleared, so it stays on across frames until
			// "ui off".
			case "ui": eventSystem.pointerOverUI = words[1] == "on"; break;
			case "esc": Input.keysHeld.Add(KeyCode.Escape); break;
		}
		orbitalCamera.gameObject.SendMessage("Update");
	}

	private static void Click(Button button)
	{
		// A button that is not interactable ignores the command, just as a click on it would do
		// nothing.
		if (button.interactable) button.onClick.Invoke();
	}

	private static void Drag(KeyCode mouseButton, string[] words)
	{
		// Mouse0 stands for an orbit and Mouse1 for a pan; a command with fewer than two numbers
		// throws.
		Input.keysHeld.Add(mouseButton);
		Input.mouseX = float.Parse(words[1]);
		Input.mouseY = float.Parse(words[2]);
	}

	public string Screen()
	{
		Transform camera = orbitalCamera.transform;
		return string.Join("\n",
			$"camera {camera.position} xRot {orbitalCamera.xRot:F2} yRot {orbitalCamera.yRot:F2} distance {orbitalCamera.cameraDistance:F2} pivot {orbitalCamera.cameraPosition.transform.position}",
			"objects: " + Options(modelManager.mainDropdown),
			"raw: " + Options(modelManager.rawDropDown),
			$"Smooth {(modelManager.smoothButton.interactable ? "on" : "off")}, Polished {(modelManager.polishButton.interactable ? "on" : "off")}",
			"shown: " + string.Join(", ", Shown()),
			modelManager.VertexCount.text,
			modelManager.FileSize.text,
			modelManager.TextureSize.text);
	}

	/// <summary>
	/// Shows the caption and then every option, with '&gt;' before the selected one, as in
	/// "[Rock_1] &gt;Rock_1 | Stump_1 | Bench_2".
	/// </summary>
	private static string Options(TMP_Dropdown dropdown) => $"[{dropdown.captionText.text}] " + string.Join(" | ", dropdown.options.Select((option, i) => (i == dropdown.value ? ">" : "") + option.text));

	/// <summary>The paths of the scans that are active.</summary>
	public IEnumerable<string> Shown() =>
		from upper in Children(models.transform)
		from type in Children(upper)
		from scan in Children(type)
		where scan.gameObject.activeSelf
		select upper.name + "/" + type.name + "/" + scan.name;

	private static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild);
}
