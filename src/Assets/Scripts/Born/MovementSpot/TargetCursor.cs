using UnityEngine;

// The mark on the ground where a walk spot leads, turned away from the wall when it is a cover
public class TargetCursor : MonoBehaviour
{
    public void Show(WalkSpot.WalkSpotDefinition param)
    {
        transform.position = param.targetPosition;
        if ((param.down || param.onAngle) && (param.hideNormal.x != 0 || param.hideNormal.z != 0))
        {
            transform.rotation = Quaternion.LookRotation(new Vector3(param.hideNormal.x, 0, param.hideNormal.z), Vector3.up);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
