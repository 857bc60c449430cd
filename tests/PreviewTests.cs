using System;
using System.Reflection;
using Designer;
using UnityEngine;
using Xunit;

/// <summary>
/// The preview and effect classes' own rules under the engine stand-in: a dissolve effect follows
/// its curve over the time since it started, held to the range its shader reads.
/// </summary>
[Collection("Engine")]
public class PreviewTests
{
	// Stands for what a prefab's serialized data would set on a private [SerializeField].
	static void SetField(object target, string name, object value)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	[Fact]
	public void DissolveWritesTheCurveValueSinceStartClampedToZeroOne()
	{
		EngineLoop.FixedFrameTime = 0.25f;
		var root = new GameObject("Dissolve");
		try
		{
			var model = new GameObject("Model");
			model.transform.SetParent(root.transform, false);
			var renderer = model.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = new Material(Shader.Find("Standard"));

			var dissolve = root.AddComponent<DissolveAnimationController>();
			// From -1 at the start to 2 one second later, in a straight line.
			SetField(dissolve, "Curve", AnimationCurve.Linear(0f, -1f, 1f, 2f));

			// The first frame starts the clock: -1 is held at 0.
			EngineLoop.Step();
			Material material = renderer.material;
			Assert.Equal(0f, material.GetFloat("_Cutoff"));

			EngineLoop.Step(2);
			Assert.Equal(0.5f, material.GetFloat("_Cutoff"), 3);

			// Past one second the curve gives 2, held at 1.
			EngineLoop.Step(3);
			Assert.Equal(1f, material.GetFloat("_Cutoff"));
		}
		finally
		{
			UnityEngine.Object.Destroy(root);
			EngineLoop.Step();
			EngineLoop.FixedFrameTime = 0f;
		}
	}
}
