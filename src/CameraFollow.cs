using UnityEngine;

/// <summary>
/// Sits on the main camera. While following, it keeps the camera level with GameLoop's player: at
/// once, or easing toward it while the camera lags. CameraBeginningZoom zooms from StartZoomSize to
/// PlayZoomSize over ZoomTime, after a delay.
/// </summary>
public class CameraFollow : MonoBehaviour {

	public float LagSpeed = 5;
	public float StartZoomSize = 12;
	public float PlayZoomSize = 8;
	public float ZoomTime = 1;
	protected bool isFollowing;
	protected bool isCameraLag;
	protected float zoomTimer = float.MaxValue;

	void LateUpdate () {
		if(zoomTimer < ZoomTime)
		{
			zoomTimer += Time.deltaTime;
			GetComponent<Camera>().orthographicSize = Mathf.Lerp(StartZoomSize, PlayZoomSize, zoomTimer / ZoomTime);
		}
		if(isFollowing && GameLoop.Instance.Player != null)
		{
			float targetY = GameLoop.Instance.Player.transform.position.y;
			float y = isCameraLag ? Mathf.Lerp(transform.position.y, targetY, LagSpeed * Time.deltaTime) : targetY;
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}
	}

	public void SetCameraFollowing(bool isFollow)
	{
		isFollowing = isFollow;
	}

	public void SetCameraLag(bool isLag)
	{
		isCameraLag = isLag;
	}

	public bool IsCameraLag()
	{
		return isCameraLag;
	}

	public void CameraBeginningZoom(float delay)
	{
		zoomTimer = -delay;
		GetComponent<Camera>().orthographicSize = StartZoomSize;
	}
}
