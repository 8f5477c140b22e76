/*
 * Models one creature built around a GameObject: a heading, a speed, a life countdown and optional
 * steering modes. On each physics step the manager calls AggregateBehavior, which turns the
 * heading by rolling, pitching, flocking with the other creatures and pulling toward a follow
 * point. It then calls move, which advances the object, snaps it to the ground if asked, fades it
 * in and counts life down. When life runs out, when the object is destroyed, or when it leaves the
 * ground with LeaveGroundDie set, Die runs the callback, hides the object and removes the creature
 * through BiosAi.Instance. The set* methods only store settings that later steps read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    public class bio
    {
        public float random;
        public float speed;
        public float maxLife;
        public float life;
        public System.Action callBack;

        public GameObject bioGo;
        public string abname;
        private Vector3 Direction;//方向
        /// <summary>
        /// The setter stores the heading normalized, and with lock_Y the vertical part is dropped
        /// on both set and get. Example: (3, 4, 0) is stored as (0.6, 0.8, 0), and with lock_Y it
        /// reads back as (1, 0, 0).
        /// </summary>
        public Vector3 direction
        {
            get
            {
                if (lock_Y)
                    return new Vector3(Direction.x, 0, Direction.z).normalized;
                else
                    return Direction.normalized;
            }
            set
            {
                if (lock_Y)
                    Direction = new Vector3(value.x, 0, value.z).normalized;
                else
                    Direction = value.normalized;
            }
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
        /// The point AggregateBehavior steers toward. It is the spawn point until setFollowPlayer
        /// is called, and after that the followed transform plus fix, updated each step.
        /// </summary>
        public Vector3 FollowPosition
        {
            get
            {
                return playerPosition;
            }
        }
        //漂浮->翻滚和俯仰
        private bool appear;
        private bool moveRoll;
        private float rollRate = 0.4f;//翻滚时长比例
        private float rollInterval = 1.5f;//一个翻滚周期长度
        private float rollLoop = 1.5f;//翻滚周期
        private float rollSpeed = 3f;//翻滚速度

        private bool moveVertical;
        private float verticalLoop = 5f;//俯仰周期
        private float verticalSpeed = 200f;//俯仰速度

        //鱼群行为
        private bool FishBehavior;
        private float ViewAngle;//视野内边界角度
        private float FollowSpeed = 1f;//跟随速度
        private float FollowRange = 4f;//跟随范围
        private float SeparationSpeed = 1.2f;//分开速度
        private float SeparationRange = 1f;//分开范围
        private float BunchSpeed = 0.6f;//聚集速度
        private float BunchRange = 7f;//聚集范围
        //绑定玩家
        private bool lock_Y;
        private Transform roundrole;
        private Vector3 playerPosition;
        private float roundSpeed;
        private Vector3 fix = Vector3.zero;//偏差
        //模拟地面跟随
        private bool GroundMove;
        private bool LeaveGroundDie;
        private float GroundHeight = 1.0f;
        private Vector3 pos = new Vector3(0, 1f, 0);
        private Vector3 ray = new Vector3(0, 100f, 0);

        /// <summary>
        /// A random phase between 0 and 10 is added to life in the roll timer, so creatures spawned
        /// together don't roll in step.
        /// </summary>
        private float RandomSeed;

        public bio(GameObject bioGo, string abname, Vector3 position, Vector3 direction, float speed = 1, float Lifetime = 15, System.Action CallBack = null)
        {
            bioGo.transform.position = position;
            // The same vector serves as the Euler angles of the first rotation and as the heading;
            // move's LookAt replaces that rotation on the first step.
            bioGo.transform.eulerAngles = direction;
            this.direction = direction;
            this.callBack = CallBack;
            this.speed = speed;
            this.abname = abname;
            this.bioGo = bioGo;
            life = Lifetime;
            maxLife = Lifetime;
            // While roundSpeed is still 0 this target has no effect, because the final Lerp in
            // AggregateBehavior then uses t = 0.
            playerPosition = position;
            // Needs bioGo, which is assigned above. It sets alpha to 0 and starts the fade-in.
            active();
            RandomSeed = Random.Range(0f, 10f);
        }

        public void Lock_Y(bool lock_y)
        {
            lock_Y = lock_y;
        }
        /// <summary>
        /// 在地面移动,需开启绑定玩家
        /// </summary>
        public void SetGroundMove(bool ground, float height = 0, bool leaveGroundDie = false)
        {
            // height replaces the default GroundHeight of 1 even when omitted, so a call with
            // defaults keeps creatures on the surface itself.
            GroundMove = ground;
            GroundHeight = height;
            LeaveGroundDie = leaveGroundDie;
        }
        public void setFollowPlayer(Transform player, float speed, float fix_x = 0f, float fix_y = 0f, float fix_z = 0f)
        {
            // speed is a per-second Lerp rate toward the player. The offset is added to the
            // player's position on every step.
            roundSpeed = speed;
            roundrole = player;
            fix = new Vector3(fix_x, fix_y, fix_z);
        }

        public void setFishBehaviorInfo(float _ViewAngle = 0, float _FollowSpeed = 1f, float _FollowRange = 4, float _SeparationSpeed = 1.2f, float _SeparationRange = 1f, float _BunchSpeed = 0.6f, float _BunchRange = 7f)//分开速度，分开范围，聚集速度
        {
            ViewAngle = _ViewAngle;
            FollowSpeed = _FollowSpeed;
            FollowRange = _FollowRange;
            SeparationSpeed = _SeparationSpeed;
            SeparationRange = _SeparationRange;
            BunchSpeed = _BunchSpeed;
            BunchRange = _BunchRange;
        }
        /// <summary>
        /// 获取X，Z坐标点的地面坐标，并设置对对象的坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        /// <param name="hOff">距离地面高度</param>
        /// <returns></returns>
        public bool GetGroundPoint(float x, float z, float hOff = 0)
        {
            // pos and ray are reused fields. ray starts at y 100, so only ground below that height
            // can be found, and pos keeps its last y when nothing is hit.
            pos.x = x;
            pos.z = z;
            ray.x = x;
            ray.z = z;
            bool hit = false;
            RaycastHit[] hits = Physics.RaycastAll(ray, Vector3.down, 1000f);
            float maxY = Mathf.NegativeInfinity;
            for (int i = 0; i < hits.Length; i++)
            {
                // Among all hits tagged Ground, the highest point wins. Example: hits at y 2 and y
                // 5 with hOff 1 give y 6.
                if (hits[i].collider.CompareTag("Ground") && maxY < hits[i].point.y)
                {
                    hit = true;
                    pos = hits[i].point;
                    maxY = hits[i].point.y;
                }
            }
            if (hit)
                pos.y += hOff;
            // The object is moved even on a miss, to the new x and z at the old height.
            position = pos;
            return hit;
        }

        /// <summary>
        /// 开启默认鱼群行为逻辑
        /// </summary>
        /// <param name="open"></param>
        public void setFishBehavior(bool open)
        {
            FishBehavior = open;
        }

        /// <summary>
        /// 初始化漂浮行为
        /// </summary>
        /// <param name="_rollRate"></param>//翻滚时长比例  0.5*2*3.14/interval
        /// <param name="_rollInterval"></param>//一个翻滚周期长度
        /// <param name="_rollLoop"></param>//翻滚周期
        /// <param name="_rollSpeed"></param>//翻滚速度
        public void setRollInfo(float _rollRate = 0.4f, float _rollInterval = 1.5f, float _rollLoop = 1.5f, float _rollSpeed = 3)
        {
            rollRate = _rollRate;
            rollInterval = _rollInterval;
            rollLoop = _rollLoop;
            rollSpeed = _rollSpeed;
        }
        /// <summary>
        /// 初始化漂浮行为
        /// </summary>
        /// <param name="verticalLoop"></param> //俯仰周期
        /// <param name="verticalSpeed"></param>//俯仰速度
        public void setVerticalInfo(float _verticalLoop = 5f, float _verticalSpeed = 200f)
        {
            verticalLoop = _verticalLoop;
            verticalSpeed = _verticalSpeed;
        }

        /// <summary>
        /// 开启默认漂浮行为
        /// </summary>
        /// <param name="open"></param>
        public void setRoll(bool open)
        {
            moveRoll = open;
        }
        public void setVertical(bool open)
        {
            moveVertical = open;
        }
        /// <summary>
        /// 默认生物直线移动
        /// </summary>
        public void move()
        {
            if (Mathf.Sin(Time.time * 0.1f) > -0.2f)
            {
                position = position + direction.normalized * speed * Time.fixedDeltaTime;
                bioGo.transform.LookAt(position + direction);
            }
            else
            {
                position += direction * speed * Time.fixedDeltaTime;
                bioGo.transform.LookAt(position + direction);
            }
            if (GroundMove)
            {
                // On a miss with LeaveGroundDie set, the creature dies here. Die sets life to 0,
                // so lifeTime below only decrements it and doesn't call Die again.
                if (!GetGroundPoint(position.x, position.z, GroundHeight))
                {
                    if (LeaveGroundDie)
                        Die();
                }
            }
            if (appear)
            {
                SkinnedMeshRenderer skmr = bioGo.GetComponentInChildren<SkinnedMeshRenderer>();
                if (skmr != null)
                {
                    Color c = GetMatColor(skmr.material);
                    // Alpha rises by fixedDeltaTime each step, so from 0 it reaches 1 after one
                    // second (50 steps of 0.02 s). Without a renderer the fade is skipped.
                    SetMatColor(skmr.material, new Color(c.r, c.g, c.b, c.a + Time.fixedDeltaTime));
                    if (GetMatColor(skmr.material).a >= 1f)
                        appear = false;
                }
                else
                {
                    appear = false;
                }
            }
            lifeTime();
        }
        /// <summary>
        /// 默认加载集体游动
        /// </summary>
        /// <param name="Boids"></param>
        public void AggregateBehavior(List<bio> Boids)
        {
            bio bio1 = this;

            // A destroyed or unset transform tests false here, leaving playerPosition at its last
            // value.
            if (roundrole)
                playerPosition = roundrole.position + fix;
            if (moveRoll)
                if (((bio1.life + RandomSeed) % (rollInterval)) / (rollInterval) < rollRate)
                    bio1.direction = RotateRound(bio1.direction, Vector3.up, (rollSpeed) * Mathf.Sin(bio1.life * rollLoop) * 90 * Time.fixedDeltaTime);
            if (moveVertical)
            {
                // Pitches about the horizontal axis across the heading, by up to 200 × 0.02 = 4
                // degrees a step with the defaults; the sign follows a cosine of life.
                bio1.direction = RotateRound(bio1.direction, Vector3.Cross(bio1.direction, Vector3.up).normalized, (verticalSpeed) * Mathf.Cos(bio1.life * verticalLoop) * Time.fixedDeltaTime);

            }

            if (FishBehavior)
            {
                for (int i = 0; i < Boids.Count; i++)
                {
                    bio otherBio = Boids[i];
                    if (otherBio == this)
                        continue;
                    float distance = Vector3.Distance(otherBio.position, bio1.position);
                    // Alignment: neighbours inside FollowRange and within ViewAngle of the heading
                    // pull the heading toward theirs. With ViewAngle 0 no angle passes, so
                    // flocking does nothing until a positive angle is set.
                    if (distance < FollowRange && Vector3.Angle(bio1.direction, otherBio.position - bio1.position) < ViewAngle)
                        bio1.direction = Vector3.Lerp(bio1.direction, otherBio.direction, FollowSpeed * Time.fixedDeltaTime);
                    // Separation: a neighbour closer than SeparationRange turns the creature
                    // directly away from it.
                    if (distance < SeparationRange && Vector3.Angle(bio1.direction, otherBio.position - bio1.position) < ViewAngle)
                        bio1.direction = Vector3.Lerp(bio1.direction, (bio1.position - otherBio.position).normalized, SeparationSpeed * Time.fixedDeltaTime);

                }

                int count = 0;
                Vector3 target = Vector3.zero;
                for (int i = 0; i < Boids.Count; i++)
                {
                    bio otherBio = Boids[i];
                    if (otherBio == this)
                        continue;
                    if (otherBio == bio1)
                        continue;
                    // Cohesion applies only while sin(Time.time × 0.1) > 0.5, about 21 s of every
                    // 63 s cycle. Matching neighbours are summed here and averaged below into a
                    // centre to steer toward.
                    if (Vector3.Distance(otherBio.position, bio1.position) < BunchRange && Mathf.Sin(Time.time * 0.1f) > 0.5f)
                        if (Vector3.Angle(bio1.direction, otherBio.position - bio1.position) < ViewAngle)
                        {
                            target = target + otherBio.position;
                            count++;
                        }
                }
                if (count > 0)
                    bio1.direction = Vector3.Lerp(bio1.direction, (target / count - bio1.position).normalized, BunchSpeed * Time.fixedDeltaTime);

            }
            var heading = playerPosition - bio1.position;
            // Vector3.Lerp clamps t to [0, 1]. With roundSpeed 0 the heading is left as it is, and
            // when roundSpeed × fixedDeltaTime reaches 1 or more it points straight at the target.
            bio1.direction = Vector3.Lerp(bio1.direction, heading.normalized, roundSpeed * Time.fixedDeltaTime);
        }
        /// <summary>
        /// 【自定义右手系旋转方法】position 旋转主体，axis 旋转轴点，angle 旋转角度。positi 与 axis 在同一坐标系。
        /// </summary>
        /// <param name="position"></param>
        /// <param name="axis"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        Vector3 RotateRound(Vector3 position, Vector3 axis, float angle)
        {
            Vector3 vector3;
            // Both branches rotate by angle degrees about axis; the up axis simply uses a yaw
            // Euler rotation.
            if (axis.normalized == Vector3.up)
                vector3 = Quaternion.Euler(0, angle, 0) * position;
            else
                vector3 = Quaternion.AngleAxis(angle, axis) * position;
            return vector3;
        }
        /// <summary>
        /// 默认生物生命周期逻辑
        /// </summary>
        void lifeTime()
        {
            // Unity's == reports a destroyed GameObject as null, so a creature whose object was
            // destroyed elsewhere is removed.
            if (bioGo == null)
            {
                Die();
                return;
            }

            // Life counts down in physics time, and Die runs on the first step after life has
            // dropped below 0.
            if (life >= 0)
                life -= Time.fixedDeltaTime;
            else
                Die();

            // In the final second alpha follows life, fading from 1 to 0; for example, 0.5 s left
            // gives alpha 0.5.
            if (life < 1f)
            {
                SkinnedMeshRenderer skmr = bioGo.GetComponentInChildren<SkinnedMeshRenderer>();
                if (skmr != null)
                {
                    Color c = GetMatColor(skmr.material);
                    SetMatColor(skmr.material, new Color(c.r, c.g, c.b, life));
                }
            }
        }

        public bool islive
        {
            get
            {
                return life <= 0;
            }
        }

        public void active()
        {
            // Renderer.material gives this renderer its own copy of the material, so fading one
            // creature leaves others that use the same asset untouched.
            SkinnedMeshRenderer skmr = bioGo.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skmr != null)
            {
                Color c = GetMatColor(skmr.material);
                SetMatColor(skmr.material, new Color(c.r, c.g, c.b, 0));
            }
            bioGo.SetActive(true);
            appear = true;
        }
        public void Die()
        {
            // The callback runs before the creature is hidden or removed, while it still sits in
            // the manager's lists.
            if (callBack != null)
                callBack();
            life = 0;
            // A destroyed object has nothing left to fade or hide; the creature is still removed.
            SkinnedMeshRenderer skmr = bioGo != null ? bioGo.GetComponentInChildren<SkinnedMeshRenderer>() : null;
            if (skmr != null)
            {
                Color c = GetMatColor(skmr.material);
                SetMatColor(skmr.material, new Color(c.r, c.g, c.b, 0));
            }
            if (bioGo != null)
                bioGo.SetActive(false);
            // Takes the creature out of bios and its pool and recycles the object, so the creature
            // must have been made by AddBio.
            BiosAi.Instance.RemoveBio(this);
        }

        private static string GetColorProp(Material mat)
        {
            // Looks up _BaseColor first and then _Color, so both shader naming schemes work; when
            // neither exists, _BaseColor is still used.
            if (mat.HasProperty("_BaseColor")) return "_BaseColor";
            if (mat.HasProperty("_Color")) return "_Color";
            return "_BaseColor";
        }

        private static Color GetMatColor(Material mat)
        {
            return mat.GetColor(GetColorProp(mat));
        }

        private static void SetMatColor(Material mat, Color color)
        {
            mat.SetColor(GetColorProp(mat), color);
        }
    }
}
