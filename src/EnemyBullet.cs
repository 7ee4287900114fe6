/*
 * Moves a bullet along its forward axis once launched with a speed, and hands it to BulletManager
 * via "ReleaseBullet" when it falls 3 units behind the player on z or gets OnPlayerHit.
 * OnStartGameplay must run before launch, since the z check reads the player reference.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class EnemyBullet : MonoBehaviour
{
    private bool isFlying;
    private float speed;

    protected SphereCollider bulletCollider;
    protected GameObject player;

    void Awake()
    {
        isFlying = false;
        bulletCollider = gameObject.GetComponent<SphereCollider>();
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
    }

    void OnStartGameplay()
    {
        FindPlayer();
    }

    private void FindPlayer()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        DALTETEC.Core.Asserts.Assert(player != null, "EnemyBullet - could not find GameObject with tag \"Player\".");
    }

    void LaunchWithSpeed(float speed)
    {
        // Until this runs isFlying stays false, so Update neither moves nor checks the bullet.
        isFlying = true;
        this.speed = speed;
    }

    void Update()
    {
        if(!isFlying)
        {
            return;
        }

        MoveForward();
        CheckPlayerOvercoming();
    }

    void MoveForward()
    {
        Vector3 prevPos = transform.position;
        Vector3 newPos = transform.position + transform.forward * TimeManager.Instance.MasterSource.DeltaTime * speed;
        transform.position = newPos;
    }

    void CheckPlayerOvercoming()
    {
        if(gameObject != null)
        {
            // Example: with the player at z 50, release happens once the bullet's z is 47 or less.
            if(transform.position.z <= player.transform.position.z - 3.0f)
            {
                Die();
            }
        }
    }

    void Die()
    {
        BulletManager.Instance.SendMessage("ReleaseBullet", gameObject);
        // Clearing the flag keeps a released bullet still until its next LaunchWithSpeed.
        isFlying = false;
    }

    void OnPlayerHit()
    {
        Die();
    }
}
