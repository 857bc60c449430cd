using System;

/// <summary>
/// Builds the common-window builder for a window type and hands it to the callback once ready.
/// </summary>
public interface IBuilderFactory {
	void CreateBuilder(Action<ICommonWindowBuilder> callback, byte window_type);
}
