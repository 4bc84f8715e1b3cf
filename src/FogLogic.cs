/*
 * Drives a widget through a per-frame cycle: it grows from zero scale to its stored size, stays
 * fully opaque for LifeTime seconds, fades its alpha to zero, then returns to Wait and raises
 * OnFadedCallBack. FogShow starts a cycle, but only from Wait. Update dispatches on the state
 * field. Most handlers just advance the state, so Born, Show, Showd, Fade and Faded each last one
 * frame, while a coroutine ends Borning and countdowns end Showing and Fadeing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 迷雾显示
/// </summary>
public class FogLogic : MonoBehaviour
{
    //迷雾状态
    public enum FogState
    {
        Wait, //等待开始
        Born, //迷雾开始飘散
        Borning, //飘散过程
        Borned, //飘散完成
        Show, //迷雾显示
        Showing, //迷雾显示中
        Showd, //迷雾显示完毕
        Waist, //暂停开始
        Waisting, //暂停中
        Waisted,//暂停完成
        Fade, //迷雾消失
        Fadeing, //迷雾渐变中
        Faded, //消失完成
    }

    /// <summary>
    /// Size captured in Start before the scale is zeroed; OnBorn scales back up to it.
    /// </summary>
    private Vector3 originalScale;

    public float Interval;    //迷雾出现间隔
    public float LifeTime = 3; //迷雾持续时间

    /// <summary>
    /// Seconds left in the Showing phase; OnBorned resets it to LifeTime so each cycle gets the
    /// full duration.
    /// </summary>
    private float leftLife;
    private FogState state;

    //迷雾消失事件
    public delegate void OnFogFaded();
    public event OnFogFaded OnFadedCallBack;

    // Use this for initialization
    void Start()
    {
        originalScale = this.gameObject.transform.localScale;
        this.gameObject.transform.localScale = new Vector3(0, 0, 0);
        this.gameObject.SetActive(false);
        state = FogState.Wait;
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case FogState.Wait:
                {
                    //wait
                    break;
                }
            case FogState.Born:
                {
                    OnBorn();
                    break;
                }
            // Only the OnScaleComplete coroutine leaves this state, setting Borned after one
            // second.
            case FogState.Borning:
                {
                    //wait ani     
                    break;
                }
            case FogState.Borned:
                {
                    OnBorned();
                    break;
                }
            case FogState.Show:
                {
                    OnShow();
                    break;
                }
            case FogState.Showing:
                {
                    OnShowing();
                    break;
                }
            case FogState.Showd:
                {
                    OnShowed();
                    break;
                }
            case FogState.Waist:
                {
                    //暂停
                    break;
                }
            case FogState.Waisting:
                {
                    //暂停中
                    break;
                }
            case FogState.Waisted:
                {
                    //暂停完成
                    break;
                }
            case FogState.Fade:
                {
                    OnFade();
                    break;
                }
            case FogState.Fadeing:
                {
                    OnFadeing();
                    break;
                }
            case FogState.Faded:
                {
                    OnFaded();
                    break;
                }

        }

    }

    //迷雾开始出现
    public void FogShow(Vector3 pos)
    {
        // Calls made while a cycle is running are ignored.
        if (this.state == FogState.Wait)
        {
            this.state = FogState.Born;
            return;
        }            
    }

    //迷雾开始飘散
    public void OnBorn()
    {
        Debug.Log("OnBorn");
        // The state is set first so the next Update does not rerun OnBorn and start a second
        // coroutine.
        this.state = FogState.Borning;
        this.gameObject.SetActive(true);
        this.gameObject.ScaleTo(this.originalScale,1.0f,0.0f);
        // Restores full opacity, because the previous cycle's fade left alpha at zero.
        this.gameObject.GetComponent<UIWidget>().alpha = 1.0f;
        StartCoroutine(this.OnScaleComplete());
    }

    //迷雾飘散完成
    public IEnumerator OnScaleComplete()
    {
        //wait ani
        yield return new WaitForSeconds(1.0f);
        this.state = FogState.Borned;
    }

    //迷雾飘散完成，开始显示
    public void OnBorned()
    {
        this.state = FogState.Show;
        this.leftLife = this.LifeTime;
    }

    // 迷雾显示
    public void OnShow()
    {
        this.state = FogState.Showing;
    }

    // 迷雾显示中
    public void OnShowing()
    {
        if (leftLife > 0)
        { 
            // With LifeTime 3 at 60 frames per second this takes about 180 frames; the last step
            // may leave leftLife slightly below zero before the else branch switches state.
            leftLife -= Time.deltaTime;
        }
        else
        {
            this.state = FogState.Showd;
        }
    }

    // 迷雾显示完成
    public void OnShowed()
    {
        this.state = FogState.Fade;
        
    }

    //消失
    public void OnFade()
    {
        this.state = FogState.Fadeing;
    }

    //开始消失
    public void OnFadeing()
    {
        // Alpha drops by a fixed 0.01 per frame, so a fade from 1 takes about 100 frames
        // regardless of elapsed time. When the next step would go negative, e.g. at alpha 0.005,
        // alpha is clamped to exactly 0 and the state moves on.
        if (this.gameObject.GetComponent<UIWidget>().alpha - 0.01 >= 0)
        {
            this.gameObject.GetComponent<UIWidget>().alpha -= 0.01f;
        }
        else
        {
            this.gameObject.GetComponent<UIWidget>().alpha = 0.0f;
            this.state = FogState.Faded;
        }
    }

    public void OnFaded()
    {
        // Reset before invoking the callback so a handler can call FogShow at once and start a new
        // cycle.
        this.state = FogState.Wait;

        if (this.OnFadedCallBack != null)
        {
            OnFadedCallBack();
        }
    }


}
