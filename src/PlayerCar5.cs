using UnityEngine;
using System.Collections;

/// <summary>
/// The player's car. It drives forward at Speed units a second until StopTheVeichle, and
/// StartTheVeichle sets it going again.
/// </summary>
public class PlayerCar5 : MonoBehaviour
{
        public float Speed = 10;
        bool IsMoving = true;

        // Update is called once per frame
        void Update()
        {
            if (IsMoving)
                transform.position += Vector3.forward * Speed * Time.deltaTime;
        }

        public void StopTheVeichle()
        {
            IsMoving = false;
        }

        public IEnumerator StartTheVeichle()
        {
            IsMoving = true;
            yield break;
        }
}
