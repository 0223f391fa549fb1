/*
 * Shows or hides a completed-objective graphic identified by a serialized objective ID; Initialize
 * resets it to hidden and SetUnlocked mirrors the given flag onto the graphic.
 */
using UnityEngine;

public class CompletedObjectiveEntry : MonoBehaviour
{
	[SerializeField]
	private GameObject _completedObjectiveEntry;
	[SerializeField]
	private string _objectiveID;
 
 
	private bool _isUnlocked;
	public string ObjectiveID => _objectiveID;

	public void Initialize()
	{
		_isUnlocked = false;
		_completedObjectiveEntry.SetActive(false);
		
	 
		 
	}
	public void SetUnlocked(bool isUnlocked)
	{
		_isUnlocked = isUnlocked;
		_completedObjectiveEntry.SetActive( isUnlocked);
	}
}
