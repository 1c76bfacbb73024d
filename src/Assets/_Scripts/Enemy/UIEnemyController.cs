/*
 * Keeps an enemy's floating health and shield bars matched to its EnemyHealth and EnemyDefense
 * values and turned to face the camera. SetUp must run first: it fetches both components, sets
 * each bar's maximum from the current value, and starts the per-frame coroutine that copies values
 * and rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;   

public class UIEnemyController : MonoBehaviour
{
    EnemyHealth enemyHealth;
    public Slider healthBar;

    EnemyDefense enemyDefense;
    public Slider defenseBar;

    public Transform container;

    Transform myCamera;

    void Awake() {
        // An object named CameraController must exist in the scene when this enemy wakes.
        myCamera = GameObject.Find("CameraController").transform;

    }

    IEnumerator BarOverlay() {

        while(true) {
            container.rotation = myCamera.rotation;
            healthBar.value = enemyHealth._health;

            defenseBar.value = enemyDefense._defense;

            yield return null;
        }

    }

    public void SetUp() {
        enemyHealth = GetComponent<EnemyHealth>();
        // The maximum is the health at setup time, so the bar starts full: 50 health gives a max
        // of 50.
        healthBar.maxValue = enemyHealth._health;
        enemyDefense = GetComponent<EnemyDefense>();

        // The shield bar shows only for a defense level above zero, and it hides again when the
        // shield-gone event fires.
        if(enemyDefense._defenseLv > 0) {
            defenseBar.gameObject.SetActive(true);
            defenseBar.maxValue = enemyDefense._defense;
            enemyDefense.EventOnEnemyWithOutShield += OnEnemyWithOutShield;
        }
        else
            defenseBar.gameObject.SetActive(false);

        StartCoroutine(BarOverlay());
    }

    void OnEnemyWithOutShield() {
        defenseBar.gameObject.SetActive(false);
    }

    
}
