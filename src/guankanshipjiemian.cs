/*
 * Pauses or resumes the game by setting Time.timeScale to 0 or 1, and shows or hides the two
 * inspector-assigned panels.
 */
using UnityEngine;
using UnityEngine.UI;

public class guankanshipjiemian : MonoBehaviour
{
    public GameObject guazai; //挂载游戏画面
    public GameObject huode100jinbi; //获得100金币


    public void dakai() //打开暂停界面     
    {
        //游戏事件静止
        Time.timeScale = 0;
        guazai.SetActive(true);
    }

    public void fanhui() //返回游戏       
    {
        Time.timeScale = 1;
        guazai.SetActive(false);
    }

    public void guankan() //暂停状态下观看视屏画面
    {
        // Time stays frozen while guazai is swapped for huode100jinbi; zhengque later restores it.
        Time.timeScale = 0;
        guazai.SetActive(false);
        huode100jinbi.SetActive(true);
    }

    public void zhengque() //关闭100金币获得画面，恢复游戏
    {
        Time.timeScale = 1;
        huode100jinbi.SetActive(false);
    }
}
