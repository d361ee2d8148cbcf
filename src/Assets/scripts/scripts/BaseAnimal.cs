/*
 * Moves a sprite forever between random points of a rectangle. Start fixes the rectangle once,
 * centred on the spawn position and sized width by height. LiveCycle moves the sprite toward each
 * point with Lerp, feeds direction and speed to the Animator, and rests 1 to 3 seconds at each
 * stop.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace game
{
    public class BaseAnimal : MonoBehaviour
    {
        public float width;
        public float height;
        public float speed = 1 / 3f;
        private Animator _animator;
        
        protected void Start()
        {
            _animator = GetComponent<Animator>();
            StartCoroutine(LiveCycle(GetRect()));
        }

        protected virtual Rect GetRect()
        {
            return new Rect((Vector2) transform.localPosition - new Vector2(width, height) * 0.5f, new Vector2(width, height));
      
        }
        
        private void SetOrientation(Vector3 @from, Vector3 to)
        {
            // The Vector2 conversion drops z, and normalizing then doubling keeps each Animator
            // value between -2 and 2.
            Vector2 orientation = (to - from);
            orientation.Normalize();
            if (_animator != null && _animator.parameters.Any(p => p != null && p.name == "v_orientation"))
            {
                _animator.SetFloat("v_orientation", orientation.y * 2);
            }
            
            if (_animator != null && _animator.parameters.Any(p => p != null && p.name == "h_orientation"))
            {
                _animator.SetFloat("h_orientation", orientation.x * 2);
            }
        }    
        
        private IEnumerator LiveCycle(Rect rectangle)
        {
            while (true)
            {
                Vector3 to = GetRandomPoint(rectangle);
                to.z = transform.localPosition.z;
                Vector3 @from = transform.localPosition;
                SetOrientation(@from, to);
                _animator.SetFloat("speed", speed);
                float t = 0f;
                // This is the fraction of the path covered per second, so a walk lasts distance /
                // speed seconds. With speed 1/3 over 2 units it is 1/6 per second, six seconds in
                // all. A zero distance gives infinity and ends the walk after one frame.
                float time = speed / (@from - to).magnitude;
                while (t < 1f)
                {
                    transform.localPosition = Vector3.Lerp(@from, to, t);
                    yield return null;
                    t += Time.deltaTime * time;
                }

                transform.localPosition = to;
                _animator.SetFloat("speed", 0f);
                yield return new WaitForSeconds(Random.Range(1f, 3f));
            }
        }

        protected virtual Vector3 GetRandomPoint(Rect rectangle)
        {
            float x = Random.Range(rectangle.min.x, rectangle.max.x);
            float y = Random.Range(rectangle.min.y, rectangle.max.y);
            return new Vector3(x, y);
        }
    }
}
