using UnityEngine;



namespace ETModel
{
    public partial class bio
    {
        public GameObject bioGo;
        public string bioName;
        public float life = 1;
        public float speed = 1;

        /// <summary>
        /// Storing roll settings also turns rolling on. setRoll later toggles it without touching
        /// these values.
        /// </summary>
        public void setRollInfo(float forward, float up, float right, float time)
        {
            roll = true;
            roll_forward = forward;
            roll_up = up;
            roll_right = right;
            round_time = time;
        }
        public void setRoll(bool r)
        {
            roll = r;
        }
        public void Lock_Y(bool lock_y)
        {
            this.lock_y = lock_y;
        }
        /// <summary>
        /// Must run before FollowPosition is read, because that getter dereferences playerGo.
        /// </summary>
        public void setFollowPlayer(Transform player, float x, float y, float z, float followrange)
        {
            follow_player = true;
            follow_range = followrange;
            follow_offset_x = x;
            follow_offset_y = y;
            follow_offset_z = z;
            playerGo = player;
        }
        /// <summary>
        /// Only hides the object. The bio stays in its BiosAi cell and keeps being counted.
        /// </summary>
        public void Die()
        {
            bioGo.SetActive(false);
        }

        public Vector3 position
        {
            set
            {
                bioGo.transform.position = value;
            }
            get
            {
                return bioGo.transform.position;
            }
        }

        /// <summary>
        /// Euler angles in degrees. Write-only, so a heading cannot be read back through this
        /// property.
        /// </summary>
        public Vector3 direction
        {
            set
            {
                bioGo.transform.eulerAngles = value;
            }
        }
        /// <summary>
        /// Player position plus the fixed offset. For example, player (10, 0, 5) with offset (0, 2,
        /// -3) gives (10, 2, 2).
        /// </summary>
        public Vector3 FollowPosition
        {
            get
            {
                return new Vector3(playerGo.position.x + follow_offset_x, playerGo.position.y + follow_offset_y, playerGo.position.z + follow_offset_z);
            }
        }
        /// <summary>
        /// Storing the range and frequency also turns bobbing on.
        /// </summary>
        public void setVerticalInfo(float r, float f)
        {
            vertical = true;
            vertical_range = r;
            vertical_frequency = f;
        }
        public void setVertical(bool v)
        {
            vertical = v;
        }
        public void setFishBehaviorInfo(float x, float y, float z, float time, float AutoTurnRate, float speedN, float minTime)
        {
            // Needs an Animator on bioGo. Without one GetComponent returns null and this line
            // throws.
            bioGo.GetComponent<Animator>().speed = 0.5f;
            autoFishBehavior = true;
            fishReadyX = x;
            fishReadyY = y;
            fishReadyZ = z;
            readyTime = time;
            // Fixed at 360 whatever the arguments are.
            readyredio = 360f;
            autoTurnRate = AutoTurnRate;
            Fishspeed = speedN;
            waitTime = minTime;
        }

        public void setFishBehavior(bool w)
        {
            autoFishBehavior = w;
        }
    }
}
