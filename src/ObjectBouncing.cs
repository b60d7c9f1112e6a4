/*
 * Launches an object into a spinning, physics-driven flight when it is hit, and freezes it again
 * when the flight ends. The enabled flag marks a bounce in progress. Bounce enables the component;
 * a timer, an obstacle reset or any other disable then triggers OnDisable. OnDisable returns the
 * rigidbody to a frozen, kinematic state and stops the rotation and effect.
 */
using UnityEngine;
using System;
using ZenvaVio;

[RequireComponent(typeof(Rigidbody))]
public class ObjectBouncing : MonoBehaviour {
    
    const float IMPULSE_STRENGTH = 50f;
    const float ROTATION_SPEED = 640f;

    public Action<Transform, Vector3, Vector3> onObjectFlyingOff;
    public Action onStop;

    [SerializeField]
    float m_bounceTime = 2f;

    void Awake() {
        enabled = false;

        Obstacle obstacle = gameObject.GetComponent<Obstacle>();
        if(null!=obstacle) {
            obstacle.onReset += () => {
                enabled = false;
            };
        }
    }

    public void Bounce(Vector3 _impactPoint) {
        // Direction is a random vector, mostly forward and upward, normalized to length 1 so the
        // impulse keeps the size of IMPULSE_STRENGTH. The rotation axis stays near the x axis with
        // a small y tilt.
        Vector3 t_direction = RandomExtension.Range(new Vector3(-0.3f, 0.5f, 1f), new Vector3(0.3f, 0.7f, 1.5f)).normalized;
        Vector3 t_rotationAxis = RandomExtension.Range(new Vector3(1f, -0.2f, 0f), new Vector3(1f, 0.2f, 0f)).normalized;

        Bounce (_impactPoint, t_direction, t_rotationAxis);
    }

    public void Bounce(Vector3 _impactPoint, Vector3 _direction, Vector3 _rotationAxis) {
        // A second hit during a bounce is ignored, so no extra force, rotation component or timer
        // is added.
        if(enabled) {
            return;
        }

        Player t_player = GameController.instance.player;
        if(null==t_player) {
            return;
        }

        rigidbody.isKinematic = false;
        rigidbody.constraints = RigidbodyConstraints.None;

        // Every child collider is turned off so the flying object stops colliding with the scene.
        Collider[] t_colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach(Collider collider in t_colliders) {
            collider.enabled = false;
        }

        Vector3 t_velocity = _direction * IMPULSE_STRENGTH;
        // With ForceMode.Impulse the velocity change is the impulse divided by mass. A normalized
        // direction on a mass of 1 gives a speed of 50.
        rigidbody.AddForce( t_velocity, ForceMode.Impulse );

        if(_rotationAxis != Vector3.zero) {
            ObjectRotation t_rotation = gameObject.AddComponent<ObjectRotation>();
            t_rotation.speed = ROTATION_SPEED;
            t_rotation.axis = _rotationAxis;
            t_rotation.BeginRotate(0);
        }

        Timer t_timer = Timer.GetTimer("BouncingTimer");
        t_timer.onFinishCallback += OnBouncingTimerFinished;
        t_timer.CountDown(m_bounceTime);

        BouncingEffect t_bouncingEffect = gameObject.GetComponent<BouncingEffect>();
        if(null!=t_bouncingEffect) {
            t_bouncingEffect.ShowFx(t_player.cachedTransform, _impactPoint, _rotationAxis);
        }

        enabled = true;
    }

    void OnBouncingTimerFinished() {
        // Unity's overloaded equality makes this true once the object has been destroyed while the
        // timer still held the callback.
        if(null==this) {
            Debug.LogError("BouncingTimer: this object has been destroyed.");
            return;
        }

        enabled = false;
    }

    void OnDisable () {
        rigidbody.isKinematic = true;
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;       //freeze rigidbody
        rigidbody.Sleep();                                  //put rigidbody to sleep so it won't interact with the scene

        ObjectRotation t_rotation = gameObject.GetComponent<ObjectRotation>();
        Destroy(t_rotation);

        BouncingEffect t_bouncingEffect = gameObject.GetComponent<BouncingEffect>();
        if(null!=t_bouncingEffect) {
            t_bouncingEffect.Stop();
        }            
    }
}
