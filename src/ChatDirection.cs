/*
 * Plays one named child chat Animation and reports when it is done. ShowChat finds the child by
 * its GameObject name and starts Direction. Direction shows the child, plays it from the start,
 * hides it after the clip plus half a second, and then calls the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ChatDirection : MonoBehaviour
{
    List<Animation> chatList;
    bool isInit = false;
	// Use this for initialization

	void Awake () {
        Init();
    }

    void Init()
    {
        chatList = new List<Animation>();
        // Passing true includes inactive children, so hidden chat objects are found too.
        Animation[] chats = transform.GetComponentsInChildren<Animation>(true);
        for(int i = 0; i < chats.Length; i ++)
        {
            chatList.Add(chats[i]);
        }
        
        isInit = true;
    }

    public bool ShowChat(string _name, Action _onComplete)
    {
        if(!isInit)
        {
            Init();
        }

        for(int i = 0; i < chatList.Count; i ++)
        {
            if(chatList[i].gameObject.name == _name)
            {
                gameObject.SetActive(true);
                StartCoroutine(Direction(chatList[i], _onComplete));
                return true;
            }
        }
        // When no child matches, the callback still runs at once and false is returned, so the
        // caller's flow continues.
        if (_onComplete != null)
        {
            _onComplete();
        }

        return false;
    }

    IEnumerator Direction(Animation _ani, Action _onComplete)
    {
        _ani.gameObject.SetActive(true);
        _ani.Rewind();
        _ani.Play();

        // For example, a 2-second clip stays visible for 2.5 seconds before it is hidden.
        yield return new WaitForSeconds(_ani.clip.length + 0.5f);

        _ani.gameObject.SetActive(false);

        if (_onComplete != null)
        {
            _ani.gameObject.SetActive(false);
            _onComplete();
        }

        yield return 0;
    }
}
