using UnityEngine;

/// <summary>
/// 간이 하드코딩으로 사용
/// </summary>
public class NsSpriteAnimator : MonoBehaviour 
{
    public int _uvTieX = 1; //텍스쳐를 X축으로 짤라서 얼마나 큰 식으로 보여줄것
    public int _uvTieY = 1; //텍스쳐를 Y축으로 짤라서 얼마나 큰 식으로 보여줄것
    public int _fps = 10; //초당 교체 횟수
    float iX;
    float iY = 1; //y값을 맨 밑에서 맨 위쪽으로 상승

    Vector2 _size;
    Vector2 _offset;
    Renderer _myRenderer;
    
    int _lastIndex = -1;

    void Start()
    {
        // Each tile is one frame. Example: _uvTieX 4 and _uvTieY 2 give a texture scale of (0.25,
        // 0.5).
        _size = new Vector2(1f / _uvTieX, 1f / _uvTieY);
        _myRenderer = GetComponent<Renderer>();
        _offset = new Vector2();
        if (_myRenderer == null)
        {
            enabled = false;
            return;
        }
        _myRenderer.material.SetTextureScale("_MainTex", _size); //building mesh material uv 조정
    }

    void Update()
    {
        // The index only shows when a new frame is due. The tile actually shown comes from iX and
        // iY, which move one step per change. Example: _fps 10 gives ten steps per second.
        int index = (int)(Time.timeSinceLevelLoad * _fps) % (_uvTieX * _uvTieY);

        //같은 index가 오면 연산을 하지 않게 처리
        if (index != _lastIndex)
        {
            // The Y offset 1 - size.y * iY places iY 1 on the top row.
            _offset.Set(iX * _size.x, 1f - _size.y * iY);
            iX++;
            if (iX / _uvTieX == 1)
            {
                if (_uvTieY != 1) //y축이 1이라면 x축으로 한번더 늘릴 필요없어서 그냥 무시
                {
                    iY++;
                }
                iX = 0;
                if (iY / _uvTieY > 1f)
                {
                    iY = 1;
                }
            }
            _myRenderer.material.SetTextureOffset("_MainTex", _offset);
            _lastIndex = index;
        }
    }
    void OnDisable()
    {
        Reset();
    }

    void Reset()
    {
        iX = 0f;
        iY = 1f;
        _lastIndex = -1;
        // Goes back to the first tile, so re-enabling starts the sequence from the beginning.
        _offset.Set(iX * _size.x, 1f - _size.y * iY);
    }
}
