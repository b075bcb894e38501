/// <summary>
/// Counts elapsed time up to a fixed limit. Update adds each delta and clamps the total at the
/// limit, so IsTimeout stays true once reached until Reset sets it back to zero.
/// </summary>
public class DradevoTrackerTimer
{
    private float _elapsedTime;
    private float _limitTime;
    public DradevoTrackerTimer(float limitTime)
    {
        _elapsedTime = 0;
        _limitTime = limitTime;
    }
    public void Update(float deltaTime)
    {
        _elapsedTime += deltaTime;

        if(_elapsedTime > _limitTime)
        {
            _elapsedTime = _limitTime;
        }
    }

    public bool IsTimeout
    {
        get
        {
            return _elapsedTime >= _limitTime;
        }
    }

    public void Reset()
    {
        _elapsedTime = 0;
    }
}
