/*
 * Chains the segment-by-segment animation of a ChildrenLadderPlant column. When a piece finishes
 * growing or ungrowing, it reads its place from the last two characters of its own GameObject name
 * and triggers the next piece under the root's PlantColumns. The two forwarders let the same
 * object start and retract the root's ladder branches.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class ChildrenLadderPlantHelper : MonoBehaviour
    {
		public ChildrenLadderPlant PlantRoot;

		protected void PlantPieceGrowFinished()
		{
			// Names must end in two digits: the last becomes _columnIndex and the one before is a
			// 1-based column number. A name ending "23" gives _pieceIndex 1 and _columnIndex 3;
			// other endings make int.Parse throw.
			string _columnName = gameObject.name.Substring(gameObject.name.Length - 1);
			int _columnIndex = int.Parse(_columnName);
			string _pieceName = gameObject.name.Substring(gameObject.name.Length-2).Substring(0,1);
			int _pieceIndex = int.Parse(_pieceName)-1;
			GameObject _plantElement = PlantRoot.PlantColumns.transform.GetChild(_pieceIndex).gameObject;
			// The segment at Height grows the top piece at child 0; lower segments grow the next
			// child up.
			if (_columnIndex==PlantRoot.Height)
            {
				Helpers.ResetParameters(_plantElement.transform.GetChild(0).GetComponent<Animator>());
				_plantElement.transform.GetChild(0).GetComponent<Animator>().SetTrigger("GrowTop");
			}
			else
			{
				Helpers.ResetParameters(_plantElement.transform.GetChild(_columnIndex + 1).GetComponent<Animator>());
				_plantElement.transform.GetChild(_columnIndex + 1).GetComponent<Animator>().SetTrigger("Grow");
			}
		}

		protected void PlantPieceUnGrowFinished()
        {
			string _columnName = gameObject.name.Substring(gameObject.name.Length - 1);
			int _columnIndex = int.Parse(_columnName);
			string _pieceName = gameObject.name.Substring(gameObject.name.Length - 2).Substring(0, 1);
			int _pieceIndex = int.Parse(_pieceName) - 1;
			GameObject _plantElement = PlantRoot.PlantColumns.transform.GetChild(_pieceIndex).gameObject;
			// Ungrowing runs downward: the top (0) hands to segment Height, segments above 1 hand
			// to the one below, and segment 1 ungrows the last child and tells the root the ungrow
			// is finished.
			if(_columnIndex==0)
            {
				Helpers.ResetParameters(_plantElement.transform.GetChild(PlantRoot.Height).GetComponent<Animator>());
				_plantElement.transform.GetChild(PlantRoot.Height).GetComponent<Animator>().SetTrigger("UnGrow");
			} else if(_columnIndex>1)
            {
				Helpers.ResetParameters(_plantElement.transform.GetChild(_columnIndex-1).GetComponent<Animator>());
				_plantElement.transform.GetChild(_columnIndex-1).GetComponent<Animator>().SetTrigger("UnGrow");
            }
			else if(_columnIndex==1)
            {
				Helpers.ResetParameters(_plantElement.transform.GetChild(_plantElement.transform.childCount-1).GetComponent<Animator>());
				_plantElement.transform.GetChild(_plantElement.transform.childCount-1).GetComponent<Animator>().SetTrigger("UnGrow");
				PlantRoot.PlantUngrowFinish();
            }
		}

		protected void PlantLadderBranchesGrow()
        {
			PlantRoot.PlantLadderBranchesGrow();
        }

		protected void PlantLadderBranchesUnGrow()
        {
			PlantRoot.PlantLadderBranchesUnGrow();
		}

	}
}
