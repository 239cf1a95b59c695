/*
 * Moves an object in a straight line to TargetTrans over about one second of game time after
 * TriggerMove is called. While moving, it eases its facing toward the direction of travel; once
 * there, it eases toward the target's rotation and reports Done. TriggerMove snapshots both
 * positions, so moving the target afterwards does not change the path.
 */
using UnityEngine;

public class MoveToPoint : MonoBehaviour
{
	Vector3 OrigPos;
	Vector3 TargetPos;
	public Transform TargetTrans;

	Quaternion FinalRot;

	bool moving;

	float _T;

	Vector3 TargetDir;

	public bool Done;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void TriggerMove()
	{
		moving = true;
		OrigPos = transform.position;
		TargetPos = TargetTrans.position;
		TargetDir = TargetPos - OrigPos;
		TargetDir.Normalize();

		_T = 0;

		FinalRot = TargetTrans.rotation;
		Done = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(moving)
		{
			if(_T < 1)
			{
				_T += Time.deltaTime;
				// _T overshoots 1 on the last frame, but Vector3.Lerp clamps t, so the object
				// lands exactly on TargetPos.
				transform.position = Vector3.Lerp(OrigPos, TargetPos, _T);
				Quaternion targetRot = Quaternion.LookRotation(TargetDir, Vector3.up);
				// A fixed 0.1 blend per frame makes the turning rate depend on frame rate.
				Quaternion rot = Quaternion.Lerp(transform.rotation, targetRot, 0.1f);
				transform.rotation = rot;
			}
			else
			{
				Done = true;
				Quaternion rot = Quaternion.Lerp(transform.rotation, FinalRot, 0.1f);
				transform.rotation = rot;	
			}
		}
	}
}
