/*
 * Moves a ground enemy along the NavMesh to the last waypoint of its assigned ground path, and
 * pauses or resumes the agent and walk animation on freeze events. SettingsEnemyMove starts the
 * motion. It applies speed and turn rate, chooses the path, and clears the reach and freeze flags
 * so that a stopped or frozen enemy moves again.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class GroundEnemy : MoveEnemy
{
    private NavMeshAgent navAgent;

    private Transform target;

    public float reachDistance = 2.7f;

    private bool IsEnemyFreeze = false;

    private Animator anim;

    private int pathID;

    void Awake() {
        // pathID is still 0 here, so Awake targets the end of path 0 until SettingsEnemyMove picks
        // the real path.
        target = Waypoints.groundPoints[pathID][Waypoints.groundPoints[pathID].Count - 1];
        navAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();

        GetComponent<FrezzeEnemy>().EventFreeze += OnFreeze;
        GetComponent<FrezzeEnemy>().EventUnFreeze += OnUnFreeze;
    }

    void Update() {
        if(!target || EnemyReachPortal || IsEnemyFreeze)
            return;
    }

    public override void OnEnemyReachPortal() {
        EnemyReachPortal = true;
        GetComponent<DestroyEnemy>().EnemyReachPortal();
    }

    public void SettingsEnemyMove(float _speed, int _turnSpeed,int _pathID) {
        navAgent.speed = _speed;
        navAgent.angularSpeed = _turnSpeed;
        pathID = _pathID;
        target = Waypoints.groundPoints[pathID][Waypoints.groundPoints[pathID].Count - 1];
        EnemyReachPortal = false;
        IsEnemyFreeze = false;
        anim.SetBool("Walk",true);
        navAgent.isStopped = false;
        navAgent.SetDestination(target.position);
    }

    void OnFreeze() {
        anim.SetBool("Walk",false);
        navAgent.isStopped = true;
        IsEnemyFreeze = true;
    }    

    void OnUnFreeze () {
        // The agent and animation restart only while this component is active and enabled, but the
        // freeze flag is cleared either way.
        if(isActiveAndEnabled) {
            anim.SetBool("Walk",true);
            navAgent.isStopped = false;
        }

        IsEnemyFreeze = false;
    }




}
