/*
 * Drives a shared "sweep_time" float on registered materials. Each sweep rises from 0 to 1 and
 * back over sweepDuration along a sine. After sweepCount sweeps, the value holds at 0 for
 * pauseDuration, and the cycle repeats. With the defaults, a cycle is about 1.8 s of sweeping plus
 * 3 s of pause. Nothing runs while no material is registered, and the timers keep their values
 * across that gap.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 扫光特效总控：场景中挂一个空物体，统一管理扫光节奏。
/// 每个名字面板的材质向它注册自己，自动 sweep_time。
/// </summary>
public class SweepEffectDriver : MonoBehaviour
{
    public int sweepCount = 3;
    public float sweepDuration = 0.6f;
    public float pauseDuration = 3f;

    private float _timer;
    private int _sweepsDone;
    private bool _inPause;
    private float _pauseTimer;
    private List<Material> _materials = new List<Material>();

    /// <summary>
    /// 注册一组面板材质到驱动器。
    /// </summary>
    public void RegisterMaterials(Material[] mats)
    {
        foreach (var mat in mats)
        {
            // Nulls and materials already registered are skipped, so a material is written once
            // per frame.
            if (mat != null && !_materials.Contains(mat))
                _materials.Add(mat);
        }
    }

    /// <summary>
    /// 注销一组面板材质。
    /// </summary>
    public void UnregisterMaterials(Material[] mats)
    {
        foreach (var mat in mats)
        {
            // Remove does nothing for a material that was never registered.
            _materials.Remove(mat);
        }
    }

    private void Update()
    {
        if (_materials.Count == 0) return;

        // The frame after the last sweep only resets the counters, writes 0 and enters the pause.
        if (_sweepsDone >= sweepCount)
        {
            _inPause = true;
            _pauseTimer = 0f;
            _sweepsDone = 0;
            SetSweepTime(0f);
            return;
        }

        if (_inPause)
        {
            _pauseTimer += Time.deltaTime;
            SetSweepTime(0f);

            if (_pauseTimer >= pauseDuration)
            {
                _pauseTimer = 0f;
                _inPause = false;
                _timer = 0f;
            }
        }
        else
        {
            _timer += Time.deltaTime;
            // With sweepDuration 0.6, a timer of 0.3 gives 1 and 0.6 gives 0. A frame that
            // overshoots gives a small negative value: 0.62 gives about -0.10.
            float t = Mathf.Sin(_timer / sweepDuration * Mathf.PI);
            SetSweepTime(t);

            // The next sweep follows at once; the pause comes after sweepCount sweeps.
            if (_timer >= sweepDuration)
            {
                _sweepsDone++;
                _timer = 0f;
            }
        }
    }

    private void SetSweepTime(float value)
    {
        // The loop runs backwards so RemoveAt does not skip the next entry. The null check also
        // catches materials that Unity has destroyed, which are dropped here.
        for (int i = _materials.Count - 1; i >= 0; i--)
        {
            if (_materials[i] == null)
            {
                _materials.RemoveAt(i);
                continue;
            }
            _materials[i].SetFloat("sweep_time", value);
        }
    }
}
