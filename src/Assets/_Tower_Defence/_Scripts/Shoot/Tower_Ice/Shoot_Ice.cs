/*
 * An ice tower that freezes up to five enemies in range, but not enemies already animating, once
 * its cooldown has run out. It then plays a burst effect and restarts the cooldown. Unlike the
 * base class, it targets every collider in range instead of only the nearest one. It also sizes
 * its particle effects to the tower's range whenever its setup is updated.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shoot_Ice : Shoot
{
    public ParticleSystem myParticleSystem;
    public ParticleSystem peaks;
    public ParticleSystem circle;

    private float rangeMultiplier = 2f;
    private int maxEnemiesFreeze = 5;

    private void Awake()
    {
        // A full-circle view angle, because this tower affects every direction.
        ViewAngle = 360;
    }
    public override void UpdateTarget()
    {
        if (state_Tower == State_Tower.WaitingForNextShoot)
        {
            initialCollisions = Physics.OverlapSphere(transform.position, range, collisionMask);
            targets.Clear();
            foreach (var col in initialCollisions)
            {
                targets.Add(col.transform);
            }
        }
    }
    public override void PrepareNextFire()
    {
        // Update calls this only while there are targets and the state is WaitingForNextShoot, so
        // the shot happens on the first such frame after the cooldown runs out.
        if (currenttimeBetweenEachFire <= 0)
            ShootEnemy();
    }
    public override void ShootEnemy()
    {
        base.ShootEnemy();
        int counter = 0;
        foreach (var col in targets.List())
        {
            // Enemies that are already animating are skipped without using a slot. The counter
            // limits how many new freezes a single shot can start.
            if (col != null && !col.GetComponent<FrezzeEnemy>()._anim && counter < maxEnemiesFreeze)
            {
                counter++;
                col.GetComponent<FrezzeEnemy>().FreezeEnemy();
            }
        }
        myParticleSystem.Play();
        // The state goes straight back to waiting, and the new initialTime makes the base Update
        // start counting the cooldown again.
        state_Tower = State_Tower.WaitingForNextShoot;
        initialTime = Time.timeSinceLevelLoad;
    }
    public override void UpdateSetUp()
    {
        base.UpdateSetUp();
        ParticleSystem.MainModule particles = myParticleSystem.main;
        particles.startSpeed = range;

        particles = peaks.main;
        particles.startSpeed = range;

        ParticleSystem.SizeOverLifetimeModule widthParticles = circle.sizeOverLifetime;
        // The circle's width scales with range; for example, range 4 gives a multiplier of 8.
        widthParticles.xMultiplier = range * rangeMultiplier;
    }
}
