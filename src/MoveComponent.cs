/*
 * Each frame, turns the keyboard axes into a ground-plane direction relative to the camera's yaw.
 * The character eases its facing toward that direction and moves along it with
 * CharacterController.SimpleMove at 5 units per second.
 */
using UnityEngine;

public class MoveComponent : MonoBehaviour
{
    private Camera mainCamera;
    private CharacterController characterController;

    void Start()
    {
        mainCamera = Camera.main;
        characterController = GetComponent<CharacterController>();
    }

    void Update()
    {
        // 获取键盘输入，控制人物旋转和移动
        float getHorizontal = Input.GetAxis("Horizontal");
        float getVertical = Input.GetAxis("Vertical");

        // The turn fraction is 900·deltaTime/angle, so at 60 fps it is 15/angle. A 90-degree gap
        // therefore closes by a sixth in one frame, and a gap of 15 degrees or less closes at
        // once.
        Vector3 dir = new Vector3(getHorizontal, 0, getVertical);
        // 计算跟随靠近
        dir = Quaternion.AngleAxis(mainCamera.transform.eulerAngles.y, Vector3.up) * dir;

        // 计算当前人物的面部朝向和设定的方向之间的角度
        float angle = Vector3.Angle(transform.forward, dir);

        // 通过插值实现转身效果，Mathf.Clamp01表示限定变量在0~1之间
        dir = Vector3.Slerp(transform.forward, dir, Mathf.Clamp01(180 * Time.deltaTime * 5 / angle));

        // 设定人物面部朝向
        transform.LookAt(transform.position + dir);

        // 通过控制角色控制器来移动人物
        characterController.SimpleMove(dir * 5);
    }
}
