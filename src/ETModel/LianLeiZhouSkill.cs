/*
 * Animates two units sliding along local z. Copies of both objects are parented under a new holder
 * registered with SceneLayoutHelper, and the matching shown objects stay hidden until each copy's
 * DOTween move completes. The holder's MonoBehaviour_LianLeiZhou is handed a callback that returns
 * the holder through PopGo. A lazily built static instance, made with the private constructor,
 * does no animation and exists to reach SetPos.
 */
using UnityEngine;
using DG.Tweening;

namespace ETModel
{
    /// <summary>
    /// 连雷咒技能
    /// </summary>
    public class LianLeiZhouSkill
    {

        /// <summary>
        /// 管理所有技能
        /// </summary>
        public static LianLeiZhouSkill lianLeiZhouSkill
        {
            get
            {
                // The instance is created on first access and reused after that.
                if (null == _lianLeiZhouSkill)
                {
                    _lianLeiZhouSkill = new LianLeiZhouSkill();
                }

                return _lianLeiZhouSkill;
            }
        }
        private static LianLeiZhouSkill _lianLeiZhouSkill;

        /// <summary>
        /// The parameterless form creates no holder and no tweens, so the static instance only
        /// serves SetPos.
        /// </summary>
        private LianLeiZhouSkill()
        {

        }

        /// <summary>
        /// 初始一个技能
        /// </summary>
        /// <param name="whoQian"></param>
        /// <param name="whoHou"></param>
        /// <param name="setQianTarget"></param>
        /// <param name="setHouTarget"></param>
        /// <param name="whoQianShow"></param>
        /// <param name="whoHouShow"></param>
        public LianLeiZhouSkill(GameObject whoQian, GameObject whoHou, float setQianTarget, float setHouTarget, GameObject whoQianShow, GameObject whoHouShow)
        {
            // 创建技能实体
            GameObject GO = new GameObject("LianLeiZhouSkill");

            SceneLayoutHelper.Instance.SetNew(GO);

            // 技能挂上MonoBehaviour 并传入 需要的方法 当移动完成后销毁技能实体
            MonoBehaviour_LianLeiZhou skillBehaviour = GO.AddComponent<MonoBehaviour_LianLeiZhou>();
            // This only stores the callback. When it runs is decided inside
            // MonoBehaviour_LianLeiZhou.
            skillBehaviour.actionForEnd = () => SceneLayoutHelper.Instance.PopGo(GO);

            // 复制移动的模型虚像
            GameObject whoQianTrans = GameObject.Instantiate(whoQian, GO.transform);
            GameObject whoHouTrans = GameObject.Instantiate(whoHou, GO.transform);

            // The shown objects stay off while the copies travel. The OnComplete callbacks below
            // turn each one back on.
            whoQianShow.SetActive(false);
            whoHouShow.SetActive(false);
            whoQianTrans.SetActive(true);
            whoHouTrans.SetActive(true);
            // Both copies are moved onto the layer looked up from LayerNames, replacing the layer
            // they were cloned with.
            whoQianTrans.layer = LayerNames.ChangJingGameUnitLayerIgnoreCollision;
            whoHouTrans.layer = LayerNames.ChangJingGameUnitLayerIgnoreCollision;
            // The two targets fall on opposite sides of z. For example, with setQianTarget 2 the
            // first copy heads to z = -180, and with setHouTarget 2 the second heads to z = 180. x
            // and y stay at the source's local position.
            var targetQian = CreateTarget(whoQian, -90, setQianTarget);
            var targetHou = CreateTarget(whoHou, 90, setHouTarget);

            // 计算移动时间 终点
            float timeQian = Vector3.Distance(whoQian.transform.localPosition, targetQian) / 100 * 0.5f;
            // On arrival the copy is switched off and the shown object switched on. The copy
            // itself stays under the holder.
            whoQianTrans.transform.DOLocalMove(targetQian, timeQian).OnComplete(()=> 
            {
                whoQianTrans.SetActive(false);
                whoQianShow.SetActive(true);
            });
            float timeHou = Vector3.Distance(whoHou.transform.localPosition, targetHou) / 100 * 0.5f;
            whoHouTrans.transform.DOLocalMove(targetHou, timeHou).OnComplete(()=> 
            {
                whoHouTrans.SetActive(false);
                whoHouShow.SetActive(true);
            });
        }

        /// <summary>
        /// 计算目标位置
        /// </summary>
        /// <param name="who"></param>
        /// <param name="beiSu"></param>
        /// <param name="setTarget"></param>
        /// <returns></returns>
        Vector3 CreateTarget(GameObject who, int beiSu, float setTarget)
        {
            // Only z is replaced, by setTarget multiplied by beiSu. The constructor passes beiSu
            // as -90 or 90.
            Vector3 target = who.transform.localPosition;
            target.z = setTarget * beiSu;
            return target;
        }

        /// <summary>
        /// 设置最终位置
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <param name="obj1Z"></param>
        /// <param name="obj2Z"></param>
        public void SetPos(GameObject obj1, GameObject obj2,  float obj1Z, float obj2Z)
        {
            // Unlike CreateTarget, z is set to the given value unscaled. x and y are kept for both
            // objects.
            Vector3 obj1Target = obj1.transform.localPosition;
            obj1Target.z = obj1Z;
            // localPosition is returned by value, so the edited vector has to be assigned back;
            // editing obj1Target alone would not move the object.
            obj1.transform.localPosition = obj1Target;
            Vector3 obj2Target = obj2.transform.localPosition;
            obj2Target.z = obj2Z;
            obj2.transform.localPosition = obj2Target;
        }
    }
}
