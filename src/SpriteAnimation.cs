using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays frames of _spriteList on the SpriteRenderer of its object, one frame every 1/frameRate
/// seconds of scaled time. A play runs over a frame range (or the whole list) a number of times
/// (-1 forever), forwards or backwards, raises onEvent once a pass when it reaches the frame
/// eventIdx and calls onComplete after the last pass, holding the last frame.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    public Sprite[] _spriteList;
    public int frameRate = 12;

    SpriteRenderer _renderer;
    int _first, _last, _cur, _loop, _eventIdx, _playId;
    bool _backwards, _playing, _eventDone;
    float _time;
    UnityAction<GameObject> _onComplete;
    UnityAction _onEvent;

    public void init(Sprite[] spriteList)
    {
        _spriteList = spriteList;
    }

    /// <summary>
    /// Plays the whole list.
    /// </summary>
    public void play(int loop, bool backwards, UnityAction<GameObject> onComplete = null, int eventIdx = -1, UnityAction onEvent = null)
    {
        play(new Vector3(0, _spriteList.Length - 1), loop, backwards, onComplete, eventIdx, onEvent);
    }

    /// <summary>
    /// Plays frames range.x to range.y; a range.z above 0 becomes the frame rate.
    /// </summary>
    public void play(Vector3 range, int loop, bool backwards = false, UnityAction<GameObject> onComplete = null, int eventIdx = -1, UnityAction onEvent = null)
    {
        if (range.z > 0)
        {
            frameRate = (int)range.z;
        }
        _first = (int)range.x;
        _last = (int)range.y;
        _loop = loop;
        _backwards = backwards;
        _onComplete = onComplete;
        _eventIdx = eventIdx;
        _onEvent = onEvent;
        _time = 0;
        _playing = true;
        _playId++;
        startPass();
    }

    /// <summary>
    /// Stops where it is; reset shows the first frame of the pass again.
    /// </summary>
    public void stop(bool reset)
    {
        _playing = false;
        if (reset)
        {
            setSprite(_spriteList[_backwards ? _last : _first]);
        }
    }

    void Update()
    {
        if (!_playing || frameRate <= 0)
        {
            return;
        }
        _time += Time.deltaTime;
        float step = 1f / frameRate;
        int id = _playId;
        // A callback may stop or start another play; the frames left then belong to it.
        while (_time >= step && _playing && id == _playId)
        {
            _time -= step;
            nextFrame();
        }
    }

    void startPass()
    {
        _eventDone = false;
        show(_backwards ? _last : _first);
    }

    void nextFrame()
    {
        if (_backwards ? _cur > _first : _cur < _last)
        {
            show(_backwards ? _cur - 1 : _cur + 1);
        }
        else if (_loop < 0 || --_loop > 0)
        {
            startPass();
        }
        else
        {
            _playing = false;
            if (_onComplete != null)
            {
                _onComplete(gameObject);
            }
        }
    }

    void show(int idx)
    {
        _cur = idx;
        setSprite(_spriteList[idx]);
        if (_onEvent != null && !_eventDone && (_backwards ? idx <= _eventIdx : idx >= _eventIdx))
        {
            _eventDone = true;
            _onEvent();
        }
    }

    protected virtual void setSprite(Sprite s)
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<SpriteRenderer>();
        }
        _renderer.sprite = s;
    }
}
