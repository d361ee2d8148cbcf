/*
 * Flies a bird along random curved passes across the camera view, using an Interpolation component
 * added in Awake. Start converts the screen corners to world space and widens them by
 * SaveDistanse, so each pass starts and ends just outside the view. Update copies the interpolated
 * position and turns the bird toward its current velocity. A new pass begins once interpolation
 * stops or the bird leaves a 20-unit box.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class CBird3D : MonoBehaviour
    {
        public static List<int> Ints;
        public float Speed = 10f;
        public float SaveDistanse = 1f;
        private readonly float _sqrt2 = Mathf.Sqrt(2f);

        private Vector2 _screenBorderLeftDown;
        private Vector2 _screenBorderRightUp;

        private Interpolation _interpolation;
        private Transform _transform;
        private float _stableZ;

        void Awake()
        {
            _interpolation = gameObject.AddComponent<Interpolation>();
        }

        void Start()
        {
            _stableZ = -20f;
            _transform = gameObject.transform;
            _screenBorderLeftDown = Camera.main.ScreenToWorldPoint(new Vector3(0, 0));
            _screenBorderLeftDown -= new Vector2(SaveDistanse, SaveDistanse);
            _screenBorderRightUp = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
            _screenBorderRightUp += new Vector2(SaveDistanse, SaveDistanse);
            GenerateRandomPass();
        }

        void Update()
        {
            if (!_interpolation.isActiv || IsFarFarAway())
            {
                GenerateRandomPass();
            }
            else
            {
                _transform.position = _interpolation.CurentPosition;
                // The 2D velocity is mapped into the XZ plane with its y part scaled by the square
                // root of 2, and the model's left axis is turned to face it.
                Quaternion quaternion = Quaternion.FromToRotation(Vector3.left,
                    new Vector3(_interpolation.CurentSpeed.x, 0, _interpolation.CurentSpeed.y * _sqrt2));
                _transform.localRotation = quaternion;
            }
        }

        private bool IsFarFarAway()
        {
            // Only x and y are checked; z stays fixed at _stableZ.
            return Mathf.Abs(_transform.position.x) > 20f || Mathf.Abs(_transform.position.y) > 20f;
        }

        void GenerateRandomPass()
        {
            Vector3 point1 = RandomOutCamPosition();
            Vector3 point3 = RandomOutCamPosition();
            Vector3 vector = (point3 - point1) / 2;
            // A perpendicular to the half-chord, scaled by a random 0..1, bends the middle point
            // sideways: from (0,0) to (4,0) the vector is (2,0) and point2 becomes (2, 2r).
            Vector3 returnVector = new Vector3(vector.y, -vector.x) * Random.Range(0f, 1f);
            Vector3 point2 = point1 + vector - returnVector;

            point1.z = _stableZ;
            point2.z = _stableZ;
            point3.z = _stableZ;

            _transform.position = point1;
            _interpolation.StartInterpolating(new[] {point1, point2, point3}, new[] {Speed, Speed});
        }

        Vector3 RandomOutCamPosition()
        {
            Vector2 sides = _screenBorderRightUp - _screenBorderLeftDown;
            float perimetr = (sides.x + sides.y) * 2;
            // A random distance is walked along the widened border: bottom edge rightward, right
            // edge up, top edge leftward, then left edge down. With sides (10,6) and rand 20, the
            // result lies on the top edge, 6 in from the left.
            float rand = Random.Range(0, perimetr);
            float xPos = Mathf.Min(rand, sides.x);
            rand -= xPos;
            float yPos = Mathf.Min(rand, sides.y);
            rand -= yPos;
            float nxPos = Mathf.Min(rand, sides.x);
            float nyPos = Mathf.Min(rand - nxPos, sides.y);
            return new Vector2(_screenBorderLeftDown.x + xPos - nxPos, _screenBorderLeftDown.y + yPos - nyPos);
        }
    }
}
