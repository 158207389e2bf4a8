using System;

/// <summary>
/// Serializable so it can appear as a field in the inspector.
/// </summary>
[Serializable]
public class cardTemplate
{
}
