/*
 * A Timeline track that accepts SetDialogClip clips and is drawn in a yellow-green colour.
 */
using UnityEngine.Timeline;

[TrackColor(0.9346755f, 1, 0)]
[TrackClipType(typeof(SetDialogClip))]
public class SetDialogTrack : TrackAsset { }
