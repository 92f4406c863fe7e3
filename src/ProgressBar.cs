/*
 * Fills a bar once over a given time. StartTimer shows the bar at zero width and stores the end
 * time and a callback. Update then widens the fill in step with elapsed time until it is full,
 * runs the callback, hides the bar and goes idle. Start caches the bar width, so it must run
 * before StartTimer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {
    
    [SerializeField]
    private Image _emptyImage;

    [SerializeField]
    private Image _fullImage;

    private float _width;
    private System.Action _callback;

    private float _endTime;
    private float _startTime = -1f;

	protected virtual void Awake () {
		
	}

    // Use this for initialization
    protected virtual void Start () {
        _emptyImage.enabled = false;
        _width = _emptyImage.rectTransform.rect.width;
        _fullImage.enabled = false;
    }
	
	// Update is called once per frame
	protected virtual void Update () {
        if(_startTime < 0) {
            return;
        }

        float curTime = Time.time;
        // With a 4 second duration, 1 second in gives percent 0.25 and a fill a quarter of the bar
        // width.
        float percent = (curTime - _startTime) / (_endTime - _startTime);
        Vector2 sizeDelta = _fullImage.rectTransform.sizeDelta;
        sizeDelta.x = _width * percent;
        _fullImage.rectTransform.sizeDelta = sizeDelta;
        if(percent >= 1) {
            if (_callback != null) {
                _callback();
            }
            Hide();
            // Going idle here stops Update from firing the callback again on later frames.
            _startTime = -1;
        }
    }

    public void Show() {
        _emptyImage.enabled = true;
        _fullImage.enabled = true;
    }

    public void SetProgress(float progress) {

        Vector2 sizeDelta = _fullImage.rectTransform.sizeDelta;
        sizeDelta.x = _width * progress;
        _fullImage.rectTransform.sizeDelta = sizeDelta;
    }

    public void StartTimer(float duration, System.Action callback) {

        _startTime = Time.time;
        _endTime = Time.time + duration;
        _callback = callback;
        _emptyImage.enabled = true;
        _fullImage.enabled = true;
        Vector2 sizeDelta = _fullImage.rectTransform.sizeDelta;
        sizeDelta.x = 0;
        _fullImage.rectTransform.sizeDelta = sizeDelta;
    }

    public void Hide() {
        _emptyImage.enabled = false;
        _fullImage.enabled = false;
    }
}
