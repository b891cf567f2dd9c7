// Stand-in for the iTween library: ScaleTo scales the object to the size over the time, handed on to
// the tween stand-in.
using DG.Tweening;
using UnityEngine;

public class iTween
{
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => target.transform.DOScale(scale, time).SetEase(Ease.Linear);
}
