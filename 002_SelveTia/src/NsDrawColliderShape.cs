/*
 * Builds debug outlines of colliders as world-space vertices and draws them as GL triangles.
 * UpdateVertex scales each stored unit vertex by the size, turns it by the target's Y rotation
 * only, and moves it to the target position plus the rotated center. DrawCollider then sends those
 * vertices to GL, so UpdateVertex has to run first in each frame. Each subclass fills its own unit
 * vertex set and may read the size vector passed to ChangeSize in its own way.
 */
using System;
using UnityEngine;

// 컬라이더
public abstract class NsBaseDrawColliderShape
{
    protected Vector3[] _defaultVertex;
    protected Vector3[] _vertex;
    protected int _vertexCount;
    protected uint _id;

    // 위치 정보
    protected Vector3 _center;
    /// <summary>
    /// Holds the last known target position; it keeps its old value when the target is gone.
    /// </summary>
    protected Vector3 _globalPos;
    protected float _rotY;

    // 타겟 정보
    protected WeakReference _target;

    // 기본 정보
    protected Color _color;
    protected Vector3 _size;
    /// <summary>
    /// Shapes start enabled.
    /// </summary>
    private bool _enable = true;

    public NsBaseDrawColliderShape(uint uniqueId, GameObject inTarget, Vector3 center, ColorType colorType, Vector3 size)
    {
        _color = new Color();

        _center = center;
        _id = uniqueId;
        _size = size;
        _target = new WeakReference(inTarget);

        // A color type not handled in SetColor keeps the default color made just above.
        SetColor(colorType);
    }

    public uint id
    {
        get
        {
            return _id;
        }
    }

    protected GameObject target
    {
        get
        {
            return _target.Target as GameObject;
        }
    }

    public Color color
    {
        get
        {
            return _color;
        }
    }

    public bool enable
    {
        get
        {
            return _enable;
        }
    }

    public void SetEnable(bool enable)
    {
        this._enable = enable;
    }

    private void SetColor(ColorType colorType)
    {
        switch (colorType)
        {
            case ColorType.normal:
                _color = Color.green;
                break;

            case ColorType.attack:
                _color = Color.red;
                break;

            case ColorType.trigger:
                _color = Color.blue;
                break;

            case ColorType.Wall:
                _color = Color.magenta;
                break;
        }
    }

    // 매 프레임 갱신
    public virtual void UpdateVertex()
    {
        if (null != target)
        {
            _globalPos = target.transform.position;
            _rotY = target.transform.eulerAngles.y;
        }

        // For example, the hexahedron corner (0.5, 0.5, 0.5) with size (2, 4, 2) becomes (1, 2,
        // 1); a yaw of 90 turns it to (1, 2, -1), and then the position and rotated center are
        // added.
        for (int i = 0; i < _vertexCount; i++)
        {
            _vertex[i] = _defaultVertex[i];
            _vertex[i].x *= _size.x;
            _vertex[i].y *= _size.y;
            _vertex[i].z *= _size.z;

            Quaternion q = Quaternion.Euler(new Vector3(0, _rotY, 0));
            _vertex[i] = q * _vertex[i];
            _vertex[i] += _globalPos + (q * _center);
        }
    }

    // 그리기
    public virtual void DrawCollider() { }

    // 정보 수정
    public virtual void ChangeCenter(Vector3 center) { _center = center; }
    /// <summary>
    /// Setting null here stops the shape from following anything and leaves it at the last position
    /// it read.
    /// </summary>
    public virtual void ChangeTargetInfo(GameObject inTarget) { _target.Target = inTarget;}
    public virtual void ChangeSize(Vector3 size) { _size = size; }
}

public class NsDrawHexahedrone : NsBaseDrawColliderShape
{
    public NsDrawHexahedrone(uint uniqueId, GameObject target, ColorType colorType, Vector3 center, Vector3 size)
        : base(uniqueId, target, center, colorType, size)
    {
        _vertexCount = 8;
        _vertex = new Vector3[_vertexCount];

        _defaultVertex = new Vector3[_vertexCount];
        _defaultVertex[0] = new Vector3(-1f, +1f, -1f);
        _defaultVertex[1] = new Vector3(-1f, +1f, +1f);
        _defaultVertex[2] = new Vector3(+1f, +1f, +1f);
        _defaultVertex[3] = new Vector3(+1f, +1f, -1f);
        _defaultVertex[4] = new Vector3(-1f, -1f, -1f);
        _defaultVertex[5] = new Vector3(-1f, -1f, +1f);
        _defaultVertex[6] = new Vector3(+1f, -1f, +1f);
        _defaultVertex[7] = new Vector3(+1f, -1f, -1f);

        for (int i = 0; i < _vertexCount; i++)
        {
            // Halving makes the corners ±0.5, so a size of (2, 4, 2) draws a box 2 by 4 by 2
            // units.
            _defaultVertex[i] *= 0.5f;
        }
    }

    public override void DrawCollider()
    {
        GL.Begin(GL.TRIANGLES);

        // Vertices 0 to 3 are the top face and 4 to 7 the bottom face; each pair of triangles
        // below covers one of the six faces.
        GL.Vertex(_vertex[0]); GL.Vertex(_vertex[1]); GL.Vertex(_vertex[3]);
        GL.Vertex(_vertex[3]); GL.Vertex(_vertex[1]); GL.Vertex(_vertex[2]);

        GL.Vertex(_vertex[4]); GL.Vertex(_vertex[5]); GL.Vertex(_vertex[7]);
        GL.Vertex(_vertex[7]); GL.Vertex(_vertex[5]); GL.Vertex(_vertex[6]);

        GL.Vertex(_vertex[5]); GL.Vertex(_vertex[1]); GL.Vertex(_vertex[4]);
        GL.Vertex(_vertex[4]); GL.Vertex(_vertex[1]); GL.Vertex(_vertex[0]);

        GL.Vertex(_vertex[7]); GL.Vertex(_vertex[3]); GL.Vertex(_vertex[6]);
        GL.Vertex(_vertex[6]); GL.Vertex(_vertex[3]); GL.Vertex(_vertex[2]);

        GL.Vertex(_vertex[4]); GL.Vertex(_vertex[0]); GL.Vertex(_vertex[7]);
        GL.Vertex(_vertex[7]); GL.Vertex(_vertex[0]); GL.Vertex(_vertex[3]);

        GL.Vertex(_vertex[6]); GL.Vertex(_vertex[2]); GL.Vertex(_vertex[5]);
        GL.Vertex(_vertex[5]); GL.Vertex(_vertex[2]); GL.Vertex(_vertex[1]);

        GL.End();
    }
}

public class NsDrawSphere : NsBaseDrawColliderShape
{
    private int[] _triangles;
    public NsDrawSphere(uint uniqueId, GameObject target, ColorType colorType, Vector3 center, Vector3 size)
        : base(uniqueId, target, center, colorType, size)
    {
        Mesh mesh = NsDebugInfoManager.instance.sphereMesh;

        // The vertex count and the triangle indices come from the shared sphere mesh, so
        // Initialize in NsDebugInfoManager has to have loaded it first.
        _vertexCount = mesh.vertexCount;
        _vertex = mesh.vertices;
        _triangles = mesh.triangles;

        _defaultVertex = new Vector3[_vertexCount];
        _defaultVertex = mesh.vertices;
    }

    public override void DrawCollider()
    {
        GL.Begin(GL.TRIANGLES);

        // Every three indices in the mesh triangle list form one triangle.
        for (int i = 0; i < _triangles.Length; i++)
        {
            GL.Vertex(_vertex[_triangles[i]]);
        }

        GL.End();
    }

    public override void ChangeSize(Vector3 info0)
    {
        // A radius of 1.5 gives a uniform scale of (3, 3, 3).
        float tempSize = info0.x * 2; //처음 반지름 사이즈

        _size = new Vector3(tempSize, tempSize, tempSize);
    }
}

public class NsDrawFanShape : NsBaseDrawColliderShape
{
    private float _angle;
    private int _angleMax = 360;

    private float _basicViewAngle = 90.0f;

    public NsDrawFanShape(uint uniqueId, GameObject target, ColorType colorType, Vector3 center, Vector3 size)
        : base(uniqueId, target, center, colorType, size)
    {
        // One vertex per degree: vertex i lies on the unit circle in the XZ plane at angle i + 90,
        // so vertex 0 is (0, 0, 1) before rotation.
        _vertexCount = _angleMax;
        _vertex = new Vector3[_vertexCount];

        _defaultVertex = new Vector3[_vertexCount];

        for (int i = 0; i < _angleMax; i++)        // 외곽의 곡선 굵기 결정.
        {
            float radian = NsMath.ToRadian(i + _basicViewAngle);
            float cos = Mathf.Cos(radian);
            float sin = Mathf.Sin(radian);

            _defaultVertex[i] = new Vector3(cos, 0, sin);        // 정점 사이 간격 조절
        }
    }

    public override void DrawCollider()
    {
        GL.Begin(GL.TRIANGLE_STRIP);

        // info.pos를 원점으로 잡아줌.
        Quaternion q = Quaternion.Euler(new Vector3(0, _rotY, 0));
        // The center is turned and placed the same way UpdateVertex places the other vertices, so
        // the fan starts at the shape's center.
        Vector3 vertCenter = _globalPos + (q * _center);
        GL.Vertex(vertCenter);

        // The two loops walk from index 360 - _angle up to 359 and then from 0 up to _angle,
        // covering a sector centered on vertex 0; with _angle 30 that is vertices 330 to 359 and
        // then 0 to 29.
        for (int i = _angleMax - (int)_angle; i < _angleMax; i++)
        {
            GL.Vertex(_vertex[i]);
        }

        for (int i = 0; i < _angle; i++)
        {
            GL.Vertex(_vertex[i]);
        }

        // 다시 원점으로 잡아줌.
        GL.Vertex(vertCenter);

        GL.End();
    }

    public override void ChangeSize(Vector3 info0)
    {
        // The x value is used as the radius and scales all three axes evenly.
        float tempSize = info0.x;
        _size = new Vector3(tempSize, tempSize, tempSize);

        // The y value is the full sector angle in degrees and is halved for each side; a y of 60
        // gives 30 degrees on each side of vertex 0. Until ChangeSize is called, _angle is 0 and
        // only the center is drawn.
        _angle = info0.y / 2;  // 타원의 각도
    }
}
