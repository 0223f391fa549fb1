/*
 * Lays out a tile-based tree in the editor and plays its foliage particles in play mode. Whenever
 * an inspector value changes, OnValidate picks materials for the sprite children and turns the
 * collider and particles on or off for parallax use. It then calls SetSizes, which stretches the
 * trunk and crown sprites, places the crown and the particle emitter above the trunk, and fits the
 * BoxCollider2D around both. At runtime Start stops the particle system, and a trigger entry shows
 * the particles and plays them. Enabling or disabling the object hides them again.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Tree : MonoBehaviour
    {
        /// <summary>
        /// Crown and trunk heights are counted in tiles of _tileWidth (0.32 units), so 2 tiles give
        /// a 0.64-unit sprite.
        /// </summary>
        public int CrownHeight = 2;
        public int TrunkHeight = 2;
        public float CrownOffsetY = 0;
        public GameObject Crown;
        public GameObject Trunk;
        public GameObject Particles;
        public string SortingLayer = "Default";
        public int SortingOrderInLayer = 1;
        /// <summary>
        /// Added to SortingOrderInLayer for the trunk, so with the defaults the trunk draws at
        /// order -9, behind the crown at 1.
        /// </summary>
        public int TrunkSortingOrderOffset = -10;
        public bool IsUsedInParallax;
        public Material NormalMaterial;
        public Material FoliageMaterial;
        public Material ParallaxMaterial;
        protected BoxCollider2D _collider;
        protected ParticleSystemRenderer _particleRenderer;
        protected ParticleSystem _particleSystem;
        const float _tileWidth = 0.32f;
        void Start()
        {
            _collider = GetComponent<BoxCollider2D>();
            _particleRenderer = Particles.GetComponent<ParticleSystemRenderer>();
            _particleSystem = Particles.GetComponent<ParticleSystem>();
            // Stopped here so the foliage particles run only after OnTriggerEnter2D plays them.
            if (_particleSystem)
            {
                _particleSystem.Stop();
            }
        }
        void OnValidate()
        {
            // Requires a parent that holds an ActivateOnDistance component, whose IgnoreActivator
            // is set to follow IsUsedInParallax.
            transform.parent.gameObject.GetComponent<ActivateOnDistance>().IgnoreActivator = IsUsedInParallax;
            // Covers direct children, and the children of any child that has a SpriteRenderer. A
            // sprite named Trunk gets NormalMaterial and any other sprite gets FoliageMaterial,
            // but every one gets ParallaxMaterial when IsUsedInParallax is set.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).GetComponent<SpriteRenderer>() != null)
                {
                    if (transform.GetChild(i).name == "Trunk")
                    {
                        transform.GetChild(i).GetComponent<SpriteRenderer>().material = IsUsedInParallax ? ParallaxMaterial : NormalMaterial;
                    }
                    else
                    {
                        transform.GetChild(i).GetComponent<SpriteRenderer>().material = IsUsedInParallax ? ParallaxMaterial : FoliageMaterial;
                    }
                    for (int j = 0; j < transform.GetChild(i).transform.childCount; j++)
                    {
                        if (transform.GetChild(i).transform.GetChild(j).GetComponent<SpriteRenderer>() != null)
                        {
                            if (transform.GetChild(i).transform.GetChild(j).name == "Trunk")
                            {
                                transform.GetChild(i).transform.GetChild(j).GetComponent<SpriteRenderer>().material = IsUsedInParallax ? ParallaxMaterial : NormalMaterial;
                            }
                            else
                            {
                                transform.GetChild(i).transform.GetChild(j).GetComponent<SpriteRenderer>().material = IsUsedInParallax ? ParallaxMaterial : FoliageMaterial;
                            }
                        }
                    }
                }
            }
            // A parallax tree is scenery only, so it gets no collision and no particles.
            GetComponent<BoxCollider2D>().enabled = !IsUsedInParallax;
            if (Particles)
            {
                Particles.SetActive(!IsUsedInParallax);
            }
            SetSizes();
        }
        void SetSizes()
        {
            if (Trunk == null)
            {
                return;
            }
            float height = 0;
            SpriteRenderer renderer = Trunk.GetComponent<SpriteRenderer>();
            Vector2 size = renderer.size;
            // Only y changes: the height is the tile count times 0.32, and the sprite keeps its
            // width.
            size.y = TrunkHeight * _tileWidth;
            renderer.size = size;
            renderer.sortingLayerName = SortingLayer;
            renderer.sortingOrder = SortingOrderInLayer + TrunkSortingOrderOffset;

            height += size.y;

            if (Crown)
            {
                renderer = Crown.GetComponent<SpriteRenderer>();
                size = renderer.size;
                size.y = CrownHeight * _tileWidth;
                renderer.size = size;
                renderer.sortingLayerName = SortingLayer;
                renderer.sortingOrder = SortingOrderInLayer;
                if (Crown.transform.childCount > 0)
                {
                    Crown.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = SortingLayer;
                    Crown.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = SortingOrderInLayer + 1;
                }
            }

            // height now holds trunk plus crown, so 2 + 2 tiles give 1.28 units.
            height += size.y;

            if (Crown)
            {
                Vector3 pos = Crown.transform.localPosition;
                // The crown sits on top of the trunk, raised by CrownOffsetY.
                pos.y = (TrunkHeight * _tileWidth) + CrownOffsetY;
                Crown.transform.localPosition = pos;

                _particleSystem = Particles.GetComponent<ParticleSystem>();
                var ParticleSShape = _particleSystem.shape;
                Vector3 particleSize = ParticleSShape.scale;
                // The emitter shape spans the crown minus three quarters of a tile and is centred
                // a quarter tile above the trunk top. With both heights at 2, that is a scale of
                // 1.25 × 0.32 = 0.4 and y = 0.2 + 2.25 × 0.32 = 0.92.
                particleSize.y = (CrownHeight - 0.75f) * _tileWidth;
                ParticleSShape.scale = particleSize;

                pos = Particles.transform.localPosition;
                pos.y = particleSize.y * 0.5f + ((TrunkHeight + 0.25f) * _tileWidth);
                Particles.transform.localPosition = pos;
            }

            _collider = GetComponent<BoxCollider2D>();
            size = _collider.size;
            size.y = height + CrownOffsetY; 
            _collider.size = size;

            Vector2 offset = _collider.offset;
            // Offsetting by half the height puts the box's bottom at the tree's pivot, so it
            // covers the tree from the base to the crown top.
            offset.y = size.y / 2;
            _collider.offset = offset;

            _particleRenderer = Particles.GetComponent<ParticleSystemRenderer>();
            _particleRenderer.sortingLayerName = SortingLayer;
            // Particles draw above the crown: the crown is at the base order, its first child at
            // +1, and the particles at +2.
            _particleRenderer.sortingOrder = SortingOrderInLayer + 2;
        }
        void OnTriggerEnter2D(Collider2D collider)
        {
            if (Particles)
            {
                // Any collider entering the trigger starts the particles, since no tag is checked.
                Particles.SetActive(true);
                if (_particleSystem)
                {
                    _particleSystem.Play();
                }
            }
        }
        void OnEnable()
        {
            if (Particles)
            {
                // The particles stay hidden whenever the tree is enabled or disabled, until the
                // next trigger entry.
                Particles.SetActive(false);
            }
        }
        void OnDisable()
        {
            if (Particles)
            {
                Particles.SetActive(false);
            }
        }
    }
}
