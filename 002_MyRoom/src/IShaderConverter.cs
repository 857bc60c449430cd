using System;
using UnityEngine;

/// <summary>
/// Swaps the shaders of something drawn and puts the original ones back.
/// </summary>
public interface IShaderConverter
{
	void ConvertShader(Func<Shader, Shader> converter);

	void ResetShader();
}
