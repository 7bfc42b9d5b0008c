/*
 * Keeps a hidden pool of marble objects, one per score slot across both teams, and when a team
 * scores it flies marbles from the scorer's position to that team's next free slot positions.
 * Start builds the pool from a loaded prefab, so it must run before AddPoint. AddPoint takes
 * marbles in order through one cursor that both teams share and never moves back, while _redPoint
 * and _bluePoint each hold the next slot index for their team. UpdateMarbleFx is a per-marble
 * coroutine that steps a parabolic arc once per frame and then snaps the marble onto its slot.
 */
using Ninja_OK_Protocols;
using System.Collections;
using UnityEngine;

public class NsAosModePlay : MonoBehaviour
{
    public float _marbleRetrieveSecond = 0.2f;
    public float _marbleRetrieveHeight = 5.0f;

    public GameObject[] _marbleRedPos;
    public GameObject[] _marbleBluePos;

    /// <summary>
    /// Sized to red slots plus blue slots, so a full board uses every entry once; entries are
    /// handed out by _indexUsedMarbleObject and never returned.
    /// </summary>
    private GameObject[] _marbleObject;
    private int _indexUsedMarbleObject;
    private int _redPoint;
    private int _bluePoint;

    void Start()
    {
        _indexUsedMarbleObject = 0;
        _redPoint = 0;
        _bluePoint = 0;

        _marbleObject = new GameObject[_marbleRedPos.Length + _marbleBluePos.Length];
        GameObject orgEffect = NsSingletonBehaviour<NsResourceManager>.instance.Load<GameObject>("Prefab/WorldObject/energyBall", NsBundleInfo.PrefabWorldObject);
        for (int i = 0; i < _marbleObject.Length; ++i)
        {
            _marbleObject[i] = Instantiate(orgEffect);
            _marbleObject[i].gameObject.transform.SetParent(gameObject.transform);

            _marbleObject[i].gameObject.SetActive(false);
        }
    }

    public void AddPoint(TeamType team, int addPoint, Vector3 charPos)
    {
        GameObject[] posArray = team == TeamType.Blue ? _marbleBluePos : _marbleRedPos;
        int beginIndex = team == TeamType.Blue ? _bluePoint : _redPoint;
        // Clamps to the slot count, e.g. 5 slots, current point 4, addPoint 3 gives endIndex 5, so
        // only one marble flies, though the counter below still grows by the full 3.
        int endIndex = beginIndex + addPoint > posArray.Length ? posArray.Length : beginIndex + addPoint;
        for (int i = beginIndex; i < endIndex; ++i)
        {
            // Stops the whole call once every pooled marble is in use, which also skips the point
            // update below.
            if (_indexUsedMarbleObject >= _marbleObject.Length)
            {
                NsLog.Error("over max marble addPoint : {0}", _indexUsedMarbleObject);
                return;
            }

            GameObject objectPos = posArray[i];
            GameObject targetMarble = _marbleObject[_indexUsedMarbleObject++];
            targetMarble.gameObject.SetActive(true);

            // Each marble gets its own coroutine, so several marbles from one call fly at the same
            // time.
            StartCoroutine(UpdateMarbleFx(targetMarble, charPos, objectPos.transform.position));
        }

        // The counters grow by the requested amount, not by the number of marbles shown, so later
        // calls can start at or past the slot count and show nothing.
        if (team == TeamType.Blue)
        {
            _bluePoint += addPoint;
        }
        else if (team == TeamType.Red)
        {
            _redPoint += addPoint;
        }
    }

    private IEnumerator UpdateMarbleFx(GameObject marble, Vector3 beginPos, Vector3 goalPos)
    {
        NsParabolicMotionCalculator move = new NsParabolicMotionCalculator();
        // Sets up the arc from the given height and duration in seconds, and the loop below
        // advances it by frame time.
        move.Initialize(beginPos, goalPos, _marbleRetrieveHeight, _marbleRetrieveSecond, 0.0f, true);

        while (!move.isArrivalMaxTime)
        {
            move.Update(Time.deltaTime);

            // On the frame the time runs out, the loop leaves without applying currentPos, and the
            // line after the loop places the marble exactly on the goal.
            if (move.isArrivalMaxTime)
            {
                break;
            }

            marble.transform.position = move.currentPos;
            // Waits for the end of the frame, so the position moves once per rendered frame.
            yield return new WaitForEndOfFrame();
        }

        marble.transform.position = goalPos;
    }
}
