/*
 * Runs a timing bar: StartTimer empties the slider, stores a duration and callback, and places the
 * capture area over the 0.5 to 0.75 span of the bar. Each Update grows or shrinks the slider with
 * elapsed time, reversing at each end, so it sweeps back and forth until the station's locked
 * player presses interact while progress is in that span. A press in the span stops the timer,
 * runs the callback and hides the bar. Start must run before StartTimer, since it caches the bar
 * width and the area's starting X.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureBar : MonoBehaviour {

    [SerializeField]
    private Image _backgroundImage;

    [SerializeField]
    private Image _sliderImage;

    [SerializeField]
    private Image _captureArea;

    [SerializeField]
    private Station _station; 

    private float _width;
    private System.Action _callback;

    /// <summary>
    /// A negative start time means idle: Update does nothing until StartTimer sets it, and a
    /// capture sets it back to -1.
    /// </summary>
    private float _startTime = -1f;
    private float _endTime = 2f; 
    private float _duration = 2f;
    private float _progress;
    private float _percent;
    /// <summary>
    /// Positive means the slider grows from empty to full; negative means it shrinks from full.
    /// Update flips it at each end.
    /// </summary>
    private float _direction = 1;
    Vector3 translateVector = Vector3.right;

    float _capturePercentBegin = 0.50f;
    float _captureEnd = 0.75f;
    float _captureAreaStartX;

    protected virtual void Awake() {

    }

    // Use this for initialization
    protected virtual void Start() {
        _backgroundImage.enabled = false;
        _width = _backgroundImage.rectTransform.rect.width;
        _captureAreaStartX = _captureArea.transform.localPosition.x;
        _sliderImage.enabled = false;
    }

    private bool isInCaptureRange() {
        // Both bounds are exclusive, so progress of exactly 0.5 or 0.75 does not count.
        return _progress > _capturePercentBegin && _progress < _captureEnd; 
    }

    // Update is called once per frame
    protected virtual void Update() {
       
        if(_startTime < 0) {
            return;
        }

        float curTime = Time.time;
        // On a shrinking pass with a 2 second duration, 0.5 seconds in gives percent 0.25 and
        // progress 0.75.
        float percent = (curTime - _startTime) / (_endTime - _startTime);
        if (_direction > 0) {
            _progress = percent;
            translateVector = Vector3.right;
        } else {
            _progress = 1f - percent;
            translateVector = Vector3.left;
        }

        Vector2 sizeDelta = _sliderImage.rectTransform.sizeDelta;
        sizeDelta.x = _width * _progress;
        _sliderImage.rectTransform.sizeDelta = sizeDelta;
        // At either end the direction flips and a fresh pass of the same duration starts now, so
        // the sweep never stops on its own.
        if (_progress >= 1 || _progress < 0) {
            _direction *= -1;
            _startTime = Time.time;
            _endTime = _startTime + _duration;
        }

        if (isInCaptureRange() && _station._lockedPlayer.InputPressInteract && _callback != null) {
            _startTime = -1;
            _callback();
            Hide();
        }
    }

    public void Show() {
        _backgroundImage.enabled = true;
        _sliderImage.enabled = true;
    }

    public void SetProgress(float progress) {

        Vector2 sizeDelta = _sliderImage.rectTransform.sizeDelta;
        sizeDelta.x = _width * progress;
        _sliderImage.rectTransform.sizeDelta = sizeDelta;
    }

    public void StartTimer(float duration, System.Action callback) {

        _duration = duration;
        _startTime = Time.time;
        _endTime = Time.time + _duration;
        _callback = callback;
        _backgroundImage.enabled = true;
        _sliderImage.enabled = true;
        Vector2 sizeDelta = _sliderImage.rectTransform.sizeDelta;
        sizeDelta.x = 0;
        _sliderImage.rectTransform.sizeDelta = sizeDelta;

        setupCaptureArea();
    }

    private void setupCaptureArea() {

        // The area width is the capture span times the bar width, e.g. (0.75 - 0.5) * 100 = 25;
        // the height is fixed at 20.
        float areaWidth = (_captureEnd - _capturePercentBegin)*_width;
        _captureArea.rectTransform.sizeDelta = new Vector2(areaWidth, 20);

        // This moves the area right from its position at Start by the start fraction of the bar
        // width, e.g. 0.5 * 200 = 100.
        var areaX = _captureAreaStartX + _capturePercentBegin * _width;
        // Offsetting from the X cached in Start keeps repeated StartTimer calls from pushing the
        // area further right each time.
        var localPos = new Vector3(areaX , _captureArea.transform.localPosition.y, _captureArea.transform.localPosition.z);
        _captureArea.transform.localPosition = localPos;
    }

    public void Hide() {
        _backgroundImage.enabled = false;
        _sliderImage.enabled = false;
    }
}
