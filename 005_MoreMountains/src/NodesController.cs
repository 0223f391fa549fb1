/*
 * Watches a set of conduit nodes. CorruptNodes marks every node corrupted and arms the check. Once
 * armed, Update calls TransitionToVulnerableState on the boss in the first frame where no node
 * reports IsCorrupted, then disarms so the transition fires only once. Restart disarms the check
 * and clears every node.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class NodesController : MonoBehaviour
{

    [SerializeField] private ConduitNode[] _nodes;
    [SerializeField] private AIGrandmasterBoss _grandMasterWrapper;
    
    private bool _nodesCorrupted;
    
    private void Update()
    {
        if (!_nodesCorrupted)
        {
            return;
        }

        for (int i = 0; i < _nodes.Length; i++)
        {
            if (_nodes[i].IsCorrupted)
            {
                // Any single corrupted node postpones the transition to a later frame.
                return;
            }
        }
        _grandMasterWrapper.TransitionToVulnerableState();
        _nodesCorrupted = false;
    }

    public void CorruptNodes()
    {
        _nodesCorrupted = true;
        for (int i = 0; i < _nodes.Length; i++)
        {
            _nodes[i].SetCorruptNode(true);
        }
    }

    public void Restart()
    {
        _nodesCorrupted = false;
        for (int i = 0; i < _nodes.Length; i++)
        {
            _nodes[i].SetCorruptNode(false);
        }
    }
    
    
}
