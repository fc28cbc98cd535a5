/*
 * SetMessage sets the text and destroys the object after showTime unscaled seconds. Each call
 * starts another timer, and the first one to finish destroys it.
 */
using System.Collections;
using UnityEngine;

// 토스트 메세지 : 메세지를 보여주고 잠시 뒤 스스로 제거된다
public class TempPopup : MonoBehaviour
{
    public UILabel messageLabel;
    public float showTime = 2f;

    public void SetMessage(string _msg)
    {
        messageLabel.text = _msg;
        StartCoroutine(RemoveCoroutine());
    }

    IEnumerator RemoveCoroutine()
    {
        yield return new WaitForSecondsRealtime(showTime);
        Destroy(gameObject);
    }
}
