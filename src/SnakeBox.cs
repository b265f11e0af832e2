/*
 * Plays a one-shot DOTween sequence from Start: after resetting the local pose and waiting one
 * second, the object moves to the first point, hops up and down by heightJump, and then follows a
 * Catmull-Rom curve through the path points while facing lookPoint, with the ease applied only to
 * that path. Separately, the exclamation image is faded in, squashed on X and restored at absolute
 * times, then disabled; the image is also enabled by a callback after the hop.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SnakeBox : MonoBehaviour
{
    public Transform fristPoint;
    public Transform lookPoint;
    public Transform[] path;

    public float time;
    public float durationFirst = .5f;
    public float heightJump = .2f;
    public float durationJump = .1f;
    public Ease ease;

    public Image exclamation;
    public float exclamationDuration = .2f;
    public float exclamationTime = .5f;

    public void Start()
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1);
        seq.Append(transform.DOMove(fristPoint.position, durationFirst, false));
        seq.Append(transform.DOLocalMoveY(heightJump, durationJump, false));
        seq.AppendCallback(()=> exclamation.enabled = true);
        seq.Append(transform.DOLocalMoveY(0, durationJump, false));
        seq.Append(transform.DOPath(
        path.Select(t => t.position).ToArray(), time, PathType.CatmullRom)
        .SetLookAt(lookPoint)
        .SetEase(ease));
        // Insert places these at absolute times in the sequence, not after the path: with defaults
        // the fade and squash run from 0.5 s to 0.7 s and the restore ends at 0.8 s, all inside
        // the first second's wait, while the enabling callback fires at 1.6 s.
        seq.Insert(exclamationTime, exclamation.DOFade(1, exclamationDuration));
        seq.Insert(exclamationTime, exclamation.rectTransform.DOScaleX(0.9f, exclamationDuration));
        seq.Insert(exclamationTime + exclamationDuration, exclamation.rectTransform.DOScaleX(1f, 0.1f).OnComplete(()=>exclamation.enabled = false));
    }
}
