/*
 * Spawns the visual and damaging parts of an explosion at this object's position, sized from
 * Diameter. Explode instantiates the explosion prefab, passes BulletId through its Damage
 * component, and scales the Destructible2D stamp, the collider and the particle systems to the
 * diameter. It then spawns a bubble effect with the same radius. IsExploded is set and OnExplosion
 * raised whether or not a prefab is assigned, and the camera can be pointed at the explosion.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CrazySub.Battle
{
    public class Explosable : MonoBehaviour
    {
        public bool IsPlayer;
        public string IgnoreTag;

        public GameObject ExplosionPrefab;
        public GameObject ExplosionBubblePrefab;
        public UnityEvent OnExplosion;

        public int Damage { get; set; }

        public int BulletId { get; set; }

        private float diameter = 3f;
        public float Diameter
        {
            get
            {
                return diameter;
            }
            set
            {
                // The diameter never drops below 3: setting 1.5 stores 3, while setting 8 stores
                // 8.
                diameter = Mathf.Max(value, 3f);
            }
        }

        public bool IsExploded { get; set; }

        private void Start()
        {
            IsExploded = false;
        }

        public void Explode(bool follow)
        {
            if (ExplosionPrefab != null)
            {

                GameObject explosion = Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);

                if (follow)
                {
                    Camera.main.GetComponent<CameraFollow>().Other = explosion.transform;
                }

                var radius = Diameter * 0.5f;

       
                var dmg = explosion.GetComponent<Damage>();
                // Value carries the BulletId, which CharacterPhysicContact copies into its own
                // BulletId when the explosion trigger touches it.
                dmg.Value = BulletId;

                var explosion2d = explosion.GetComponent<Destructible2D.D2dExplosion>();
                // The stamp uses the full diameter and the collider half of it, so a diameter of 6
                // gives a 6x6 stamp and a radius of 3.
                explosion2d.StampSize = new Vector2(Diameter, Diameter);
             
                var circleCollider2d = explosion.GetComponent<CircleCollider2D>();
                circleCollider2d.radius = radius;
                foreach (Transform child in explosion.transform)
                {
                    // Every child particle system gets a start size equal to the diameter; only
                    // the child named "Ripple" also has its emission shape radius set.
                    if (child.GetComponent<ParticleSystem>() != null)
                    {
                        var main = child.
                            GetComponent<ParticleSystem>().main;
                        main.startSize = new ParticleSystem.MinMaxCurve(Diameter);
                        if (child.name == "Ripple")
                        {
                            var shape = child.GetComponent<ParticleSystem>().shape;
                            shape.radius = radius;
                        }
                    }
                }

                // The bubble is spawned only inside the prefab check, so it appears only when
                // ExplosionPrefab is assigned.
                GameObject explosionBubble = Instantiate(ExplosionBubblePrefab, transform.position, Quaternion.identity);

                var bubbleShape = explosionBubble.GetComponent<ParticleSystem>().shape;
                bubbleShape.radius = radius;
            }
            IsExploded = true;
            OnExplosion.Invoke();
        }
    }

}
