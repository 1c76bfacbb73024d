/*
 * Fires a continuous beam instead of projectiles. Awake creates the line and its start and end
 * effects once, unparented, and hides them. Each ShootEnemy starts a coroutine that keeps aiming
 * for 1.8 seconds, redraws the beam from fire point 0 to the raycast hit and deals damage at a
 * fixed interval. At the end the coroutine hides the beam and returns the tower to
 * WaitingForNextShoot. Destroy removes the three effect objects because they are not children of
 * the tower.
 */
using System.Collections;
using UnityEngine;

public class Shoot_Laser : ShootPivotPoint
{
    public GameObject prefab_Beam;
    public GameObject prefab_BeamStart;
    public GameObject prefab_BeamEnd;

    private GameObject beam;
    private GameObject beamStart;
    private GameObject beamEnd;
    private LineRenderer line;

    public float beamEndOffset = 1f; //How far from the raycast hit point the end effect is positioned
    public float textureScrollSpeed = 8f; //How fast the texture scrolls along the beam
    public float textureLengthScale = 3; //Length of the beam texture

    void Awake()
    {
        beamStart = Instantiate(prefab_BeamStart, new Vector3(0, 0, 0), Quaternion.identity);
        beamEnd = Instantiate(prefab_BeamEnd, new Vector3(0, 0, 0), Quaternion.identity);
        beam = Instantiate(prefab_Beam, new Vector3(0, 0, 0), Quaternion.identity);
        line = beam.GetComponent<LineRenderer>();

        SetAudio();

        // An 8 degree cone, so the beam starts only when the turret points within 4 degrees of the
        // target.
        ViewAngle = 8;
        SetActive(false);
    }

    public override void ShootEnemy()
    {
        base.ShootEnemy();
        StartCoroutine(ShootBeamInDir());

    }

    IEnumerator ShootBeamInDir()
    {
        // Time.timeSinceLevelLoad follows scaled game time. currentTime is measured at the top of
        // each pass, so the last pass can run slightly past 1.8 seconds.
        float initialTimeShoot = Time.timeSinceLevelLoad;

        float currentTime = 0.0f;
        float totalSeconds = 1.8f;
        float timeDamage = 0.8f;
        // Damage ticks at 0.8 s and 1.6 s. The next tick, at 2.4 s, falls after the 1.8 s run, so
        // one beam deals damage at most twice.
        float currentTimeDamage = timeDamage;


        SetActive(true);
        line.positionCount = 2;

        while (currentTime < totalSeconds)
        {
            currentTime = Time.timeSinceLevelLoad - initialTimeShoot;

            if (targets.Count() > 0)
            {
                LookEnemy();

                var start = firePointGroup.GetPoint(0).GetPosition();
                var dir = targets.GetPos(0) - firePointGroup.GetPoint(0).GetPosition();

                line.SetPosition(0, start);
                beamStart.transform.position = start;

                Vector3 end = Vector3.zero;
                RaycastHit hit;

                // The ray has no length limit. The end effect stops beamEndOffset short of the hit
                // point, and with no hit the beam is drawn 100 units long.
                if (Physics.Raycast(start, dir, out hit))
                {
                    end = hit.point - (dir.normalized * beamEndOffset);
                }
                else
                    end = start + (dir.normalized * 100);


                beamEnd.transform.position = end;
                line.SetPosition(1, end);

                beamStart.transform.LookAt(beamEnd.transform.position);
                beamEnd.transform.LookAt(beamStart.transform.position);

                float distance = Vector3.Distance(start, end);
                // The texture repeats once per textureLengthScale units: a 12 unit beam with scale
                // 3 repeats it 4 times. The offset scrolls by textureScrollSpeed per second.
                line.material.mainTextureScale = new Vector2(distance / textureLengthScale, 1);
                line.material.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);


                if (currentTime >= currentTimeDamage)
                {
                    currentTimeDamage += timeDamage;

                    // A BoxCollider hit counts as the body and goes to EnemyHealth; any other
                    // collider goes to EnemyDefense. Both act on the first target, and a ray that
                    // hits nothing deals no damage.
                    if (hit.collider != null && hit.collider.GetType() == typeof(BoxCollider))
                    {
                        // When TowerHitEnemy returns true, the loop ends at its next check and the
                        // target list is replaced with an empty one, as it is when all targets are
                        // lost.
                        if (targets.GetTarget(0).GetComponent<EnemyHealth>().TowerHitEnemy(damage))
                        {
                            currentTime = totalSeconds;
                            targets = new Targets();
                        }
                    }
                    else if (hit.collider != null)
                    {
                        targets.GetTarget(0).GetComponent<EnemyDefense>().TowerHitShield(damage);

                    }
                }
            }
            else
            {
                currentTime = totalSeconds;
                targets = new Targets();
            }


            yield return null;
        }

        SetActive(false);
        state_Tower = State_Tower.WaitingForNextShoot;
        initialTime = Time.timeSinceLevelLoad;
    }
    private void SetActive(bool value)
    {
        beamStart.SetActive(value);
        beamEnd.SetActive(value);
        line.enabled = value;
    }

    private void SetAudio()
    {
        AudioSource source = beamStart.GetComponent<AudioSource>();
        source.volume = AudioManager.instance.GetVolume(Type_AudioSource.Sound);
        source.mute = AudioManager.instance.GetMuteSts(Type_AudioSource.Sound);
    }

    public override void Destroy()
    {
        Destroy(beam);
        Destroy(beamStart);
        Destroy(beamEnd);
    }
}
