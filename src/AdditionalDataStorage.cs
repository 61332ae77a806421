using UnityEngine;

[AddComponentMenu("Storage/Tests/Additional Data Storage")]
public class AdditionalDataStorage : MonoBehaviour
{
	public AdditionalData data;
	
	/// <summary>
	/// Gives this component a new AdditionalData unless one is already assigned or a level is being
	/// deserialized.
	/// </summary>
	void Start()
	{
		if (LevelSerializer.IsDeserializing)
			return;
		
		if (data == null)
			data = ScriptableObject.CreateInstance<AdditionalData>();
	}
}
