/*
 * Tests that drive Viewer as the host does: each builds a fresh scene from the Models table with
 * Viewer.Build, replays command strings through Frame, and then checks ModelManager's dropdowns,
 * buttons, info labels and shown scans, or OrbitalCamera's angles, distance and positions. Frame
 * clears the static Input state at the start of every frame, so only the static
 * Application.quitting handler needs removing by hand. The expected camera numbers follow from the
 * camera settings that Build gives, traced in the comments below.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time: Input, Time and Application are static as in Unity.
public class ViewerTests
{
	/// <summary>
	/// Objects are listed in their first order: Rock_1, Stump_1, Bench_2. Rock_1 has all three
	/// groups, Stump_1 has no Polished group and Bench_2 has only Raw, which the button tests rely
	/// on.
	/// </summary>
	private static readonly string[] Models =
	{
		"Rock_1/Raw/textured_output 1200",
		"Rock_1/Raw/textured_output (1) 1150",
		"Rock_1/Smooth/smooth 400",
		"Rock_1/Polished/polished 60",
		"Stump_1/Raw/textured_output 1500",
		"Stump_1/Raw/textured_output (1) 2300",
		"Stump_1/Smooth/smooth 1700",
		"Bench_2/Raw/textured_output 9000",
	};

	// The example's camera: distance 5, and with Time.deltaTime 0.02 a unit of mouse axis turns
	// 10 degrees and pans 1, and a notch of the wheel zooms 1.
	private static Viewer Run(params string[] commands)
	{
		Viewer viewer = Viewer.Build(Models);
		foreach (string command in commands) viewer.Frame(command);
		return viewer;
	}

	private static void AssertInfo(Viewer viewer, string vertexCount, string fileSize, string textureSize)
	{
		Assert.Equal("Tippude arv: " + vertexCount, viewer.modelManager.VertexCount.text);
		Assert.Equal("Mudeli suurus: " + fileSize + "MB", viewer.modelManager.FileSize.text);
		Assert.Equal("Tekstuuri suurus: " + textureSize + "MB", viewer.modelManager.TextureSize.text);
	}

	/// <summary>
	/// Three decimals leave room for float rounding in the trigonometry.
	/// </summary>
	private static void AssertNear(Vector3 expected, Vector3 actual)
	{
		Assert.Equal(expected.x, actual.x, 3);
		Assert.Equal(expected.y, actual.y, 3);
		Assert.Equal(expected.z, actual.z, 3);
	}

	private static string[] RawOptions(Viewer viewer) => viewer.modelManager.rawDropDown.options.Select(option => option.text).ToArray();

	[Fact]
	public void StartListsTheObjectsAndShowsOnlyTheFirstRawScan()
	{
		Viewer viewer = Run();
		Assert.Equal(new[] { "Rock_1", "Stump_1", "Bench_2" }, viewer.modelManager.mainDropdown.options.Select(option => option.text));
		// Raw scans are offered as "Toor N", counting from 1.
		Assert.Equal(("Rock_1", "Toor 1"), (viewer.modelManager.mainDropdown.captionText.text, viewer.modelManager.rawDropDown.captionText.text));
		Assert.Equal(new[] { "Rock_1/Raw/textured_output" }, viewer.Shown());
		Assert.True(viewer.modelManager.smoothButton.interactable && viewer.modelManager.polishButton.interactable);
		AssertInfo(viewer, "1200", "6.3", "5.1");
	}

	[Fact]
	public void PickingAnObjectListsItsRawScansAndEnablesOnlyItsGroups()
	{
		// Toor 2 is picked first: the next object's dropdown starts again at Toor 1.
		Viewer viewer = Run("raw 1", "object 2");
		Assert.Equal(new[] { "Toor 1" }, RawOptions(viewer));
		Assert.Equal(new[] { "Bench_2/Raw/textured_output" }, viewer.Shown());
		// Bench_2 has neither a Smooth nor a Polished group, so both buttons turn off.
		Assert.False(viewer.modelManager.smoothButton.interactable || viewer.modelManager.polishButton.interactable);
		AssertInfo(viewer, "9000", "48.9", "19.4");

		viewer.Frame("object 1");
		Assert.Equal(new[] { "Toor 1", "Toor 2" }, RawOptions(viewer));
		Assert.Equal(new[] { "Stump_1/Raw/textured_output" }, viewer.Shown());
		Assert.True(viewer.modelManager.smoothButton.interactable);
		Assert.False(viewer.modelManager.polishButton.interactable);
	}

	[Fact]
	public void PickingARawScanShowsOnlyThatScanAfterObjectChanges()
	{
		// Going to Stump_1 and back rebuilds Rock_1's raw list before "raw 1" picks its second
		// scan.
		Viewer viewer = Run("object 1", "object 0", "raw 1");
		Assert.Equal(new[] { "Rock_1/Raw/textured_output (1)" }, viewer.Shown());
		AssertInfo(viewer, "1150", "6.2", "5.9");
	}

	[Fact]
	public void SmoothAndPolishedShowTheFirstScanOfThatGroupWhenInteractable()
	{
		Viewer viewer = Run("raw 1", "smooth");
		Assert.Equal(new[] { "Rock_1/Smooth/smooth" }, viewer.Shown());
		AssertInfo(viewer, "400", "2.0", "5.1");

		viewer.Frame("polish");
		Assert.Equal(new[] { "Rock_1/Polished/polished" }, viewer.Shown());
		AssertInfo(viewer, "60", "0.3", "5.1");

		viewer.Frame("object 2");
		viewer.Frame("smooth");
		// The Smooth button is off for Bench_2, so the click changes nothing.
		Assert.Equal(new[] { "Bench_2/Raw/textured_output" }, viewer.Shown());
	}

	[Fact]
	public void InfoOfAScanMissingFromTheTablesIsNaN()
	{
		Viewer viewer = Viewer.Build(new[] { "Mystery/Raw/scan 10" });
		// The vertex count still comes from the mesh, even though the size figures have no entry.
		AssertInfo(viewer, "10", "NaN", "NaN");
	}

	[Fact]
	public void OrbitTurnsTheCameraAroundThePivotAndStopsThePitchAt89_9()
	{
		// The pan moves the pivot first, so the orbit is checked around a pivot that is not at the
		// origin. The orbit then gives yRot 3 × 10 = 30 and xRot -2 × 10 = -20, and the camera
		// sits 5 units from the pivot along that direction while facing it.
		Viewer viewer = Run("pan 1 1", "orbit 3 -2");
		OrbitalCamera camera = viewer.orbitalCamera;
		Assert.Equal(30f, camera.yRot, 3);
		Assert.Equal(-20f, camera.xRot, 3);
		Vector3 pivot = camera.cameraPosition.transform.position;
		float pitch = -20f * MathF.PI / 180f, yaw = 30f * MathF.PI / 180f;
		Vector3 offset = new Vector3(MathF.Cos(pitch) * MathF.Sin(yaw), -MathF.Sin(pitch), MathF.Cos(pitch) * MathF.Cos(yaw)) * 5f;
		AssertNear(pivot + offset, camera.transform.position);
		AssertNear(pivot, camera.transform.position + camera.transform.forward * 5f);

		// 100 × 10 would add 1000 degrees, but the pitch stops at 89.9, and at -89.9 in the other
		// direction.
		viewer.Frame("orbit 0 100");
		Assert.Equal(89.9f, camera.xRot, 3);
		viewer.Frame("orbit 0 -100");
		Assert.Equal(-89.9f, camera.xRot, 3);
	}

	[Fact]
	public void PanMovesThePivotAlongTheCamerasAxesAgainstTheDrag()
	{
		// After a quarter turn the camera's right is +z and its up is +y.
		Viewer viewer = Run("orbit 9 0", "pan 1 2");
		// "orbit 9 0" turns the camera 90 degrees. Then pan x 1 moves the pivot -1 along +z, and
		// pan y 2 moves it -2 along +y.
		AssertNear(new Vector3(0, -2, -1), viewer.orbitalCamera.cameraPosition.transform.position);
	}

	[Fact]
	public void ScrollChangesTheDistance()
	{
		Viewer viewer = Run("scroll 1");
		// 5 - 1 = 4, and with no rotation the camera sits on +z at (0, 0, 4).
		Assert.Equal(4f, viewer.orbitalCamera.cameraDistance, 3);
		AssertNear(new Vector3(0, 0, 4), viewer.orbitalCamera.transform.position);
	}

	[Fact]
	public void NothingMovesWhileThePointerIsOverUI()
	{
		// "ui on" is never cleared by Frame, so it blocks all three of the later commands.
		Viewer viewer = Run("ui on", "orbit 3 3", "pan 1 1", "scroll 1");
		OrbitalCamera camera = viewer.orbitalCamera;
		Assert.Equal((0f, 0f, 5f), (camera.xRot, camera.yRot, camera.cameraDistance));
		AssertNear(new Vector3(0, 0, 0), camera.cameraPosition.transform.position);
	}

	[Fact]
	public void EscapeQuits()
	{
		bool quit = false;
		Action onQuit = () => quit = true;
		Application.quitting += onQuit;
		try
		{
			// An empty command runs only the camera's Update with no input held.
			Viewer viewer = Run("");
			Assert.False(quit);
			viewer.Frame("esc");
			Assert.True(quit);
		}
		finally
		{
			// quitting is static, so the handler must go or it would outlive this test.
			Application.quitting -= onQuit;
		}
	}

	[Fact]
	public void ResetReturnsPivotAndAnglesButKeepsTheDistance()
	{
		Viewer viewer = Run("orbit 3 2", "pan 1 1", "scroll 1", "reset");
		OrbitalCamera camera = viewer.orbitalCamera;
		// The scroll set the distance to 4 before the reset, and the reset keeps it.
		Assert.Equal((0f, 0f, 4f), (camera.xRot, camera.yRot, camera.cameraDistance));
		AssertNear(new Vector3(0, 0, 0), camera.cameraPosition.transform.position);
		AssertNear(new Vector3(0, 0, 4), camera.transform.position);
	}
}
