/*
 * Scrolls a texture's UV offset continuously from the game clock at set speeds in U and V.
 */
using UnityEngine;

public class NsUVAnimator : MonoBehaviour 
{
    public float _SpeedU = 0.1f;
    public float _SpeedV = -0.1f;
    public string _textureName; //애니메이팅 할 텍스쳐 이름
    Renderer _myRenderer;
    Vector2 _uvModify; //uv 속도 를 조정하는 벡터 행렬

    void Start()
    {
        _myRenderer = GetComponent<Renderer>();
        _uvModify = new Vector2();
        if(_myRenderer == null)
        {
            // Update stops running once the component is disabled, so a missing renderer never
            // reaches the material calls.
            enabled = false;
        }
    }

    void Update()
    {
        // Offset is absolute, not accumulated: at Time.time 10 with speeds 0.1 and -0.1 it is (1,
        // -1).
        _uvModify.Set(Time.time * _SpeedU, Time.time * _SpeedV);
        if (_textureName == null || _textureName.Length == 0)
        {
            _myRenderer.material.mainTextureOffset = _uvModify;
        }
        else
        {
            _myRenderer.material.SetTextureOffset(_textureName, _uvModify); //이펙트 이름과  vector을 매핑해서 
        }
        
       
    }
}
