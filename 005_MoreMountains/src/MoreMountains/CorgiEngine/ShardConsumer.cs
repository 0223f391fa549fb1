/*
 * Moves a follower along a spline path from the player to its end, or back in reverse, then
 * disables itself and raises EventOnEnd. OnEnable anchors the path start at the player and picks
 * the starting progress from IsInsertingShard. Update then steps progress by Speed each frame.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using Pixelplacement;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine {
public class ShardConsumer : MonoBehaviour
{
    public Vector3 ShardPositionPlayerOffset;
    public GameObject ShardPath;
    public AnimationCurve Curve;

    [ReadOnly]
    public bool IsInsertingShard = true;
    public float Speed = 0.05f;

    public UnityEvent EventOnEnd;

    private Spline _spline;
    public float _progress = 0f;
    private GameObject _player;

    public void Update() {
        if (IsInsertingShard) {
            if (_progress < 1f) {
                if (_spline) {
                    // The eased position along the spline is progress times the curve value; at
                    // progress 0.5 with a curve value of 0.8, the follower sits at 0.4.
                    _spline.followers[0].percentage = 
                        Mathf.Clamp01(_progress * Curve.Evaluate(_progress));

                    if (_spline.followers[0].percentage > 0.999f)
                        _spline.followers[0].percentage = 0.0f;
                }

                // With the default Speed of 0.05, progress reaches 1 after about 20 frames.
                _progress += Speed;
            } else {
                this.gameObject.SetActive(false);
                EventOnEnd.Invoke();
            }
        } else {
            if (_progress > 0f) {
                if (_spline) {
                    _spline.followers[0].percentage = 
                        Mathf.Clamp01(_progress * Curve.Evaluate(_progress));

                    if (_spline.followers[0].percentage < 0.001f)
                        _spline.followers[0].percentage = 1.0f;
                }

                _progress -= Speed;
            } else {
                this.gameObject.SetActive(false);
                EventOnEnd.Invoke();
            }
        }
    }

    public void OnEnable() {
        _spline = ShardPath.GetComponent<Spline>();
        // Moves the spline's first child to player 0's position plus the offset, so the path
        // starts at the player.
        _spline.gameObject.transform.GetChild(0).transform.position = 
            LevelManager.Instance.Players[0].gameObject.transform.position + 
            ShardPositionPlayerOffset;

        if (IsInsertingShard) {
            _progress = 0f;
        } else {
            _progress = 1f;
        }

        _spline.ResetFollower(0, false, false);
    }
}
}
