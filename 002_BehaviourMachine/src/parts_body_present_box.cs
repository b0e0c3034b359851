#define _DEBUGLOGFATAL

using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class parts_body_present_box : UIParts2
{
    private enum PreBoxState
    {
        non = 0,
        startInit = 1,
        PageSet = 2,
        ListAdjust = 3,
        rireki = 4
    }

    private enum PreBox
    {
        uketori = 0,
        rireki = 1
    }

    public GameObject grid;
    public GameObject presentItem;
    public UIScrollView uiScrollView;

    public UILabel pageNum;
    TUserPresent[] presentList;

    int openNum = 20;
    int nowPage = 1;
    int pageCount;

    PreBoxState preBoxState = PreBoxState.startInit;


    PreBox preBox = PreBox.uketori;

    UIGrid uigrid;
    UIPanel uiPanel;

    UIButton miuketoriButtonOn;
    UIButton miuketoriButtonOff;

    UIButton rirekiButtonOn;
    UIButton rirekiButtonOff;

    BoxCollider[] rirekiMiuketoriCollider = new BoxCollider[4];
    BoxCollider[] pageCollider = new BoxCollider[2];

    int currentLv;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        miuketoriButtonOn = _UIButtonDic["Tab_Btn_01_On"];
        miuketoriButtonOff = _UIButtonDic["Tab_Btn_01_Off"];
        rirekiButtonOn = _UIButtonDic["Tab_Btn_02_On"];
        rirekiButtonOff = _UIButtonDic["Tab_Btn_02_Off"];

        _SwitcherRootDic["Tab_Btn_01_Switcher"].Activate("Tab_Btn_01_On");
        _SwitcherRootDic["Tab_Btn_02_Switcher"].Activate("Tab_Btn_02_Off");

        rirekiMiuketoriCollider[0] = miuketoriButtonOn.GetComponent<BoxCollider>();
        rirekiMiuketoriCollider[1] = miuketoriButtonOff.GetComponent<BoxCollider>();
        rirekiMiuketoriCollider[2] = rirekiButtonOn.GetComponent<BoxCollider>();
        rirekiMiuketoriCollider[3] = rirekiButtonOff.GetComponent<BoxCollider>();

        pageCollider[0] = _UIButtonDic["btn_left"].GetComponent<BoxCollider>();
        pageCollider[1] = _UIButtonDic["btn_right"].GetComponent<BoxCollider>();
    }

    void SetNowMiuketoriButtonDelegate(bool close = false)
    {
        pageNum.alpha = 0;

        foreach(var col in pageCollider)
        {
            col.enabled = false;
        }

        if(!close)
        {
            SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, true);
        }

        float animSpeed;

        if(close)
        {
            animSpeed = 0.0f;
        }
        else
        {
            animSpeed = 0.2f;
        }

        if(!close)
        {
            SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(animSpeed, () =>
            {
                if(this.gameObject != null)
                {
                    LeanTween.value(this.gameObject, val =>
                    {
                        pageNum.alpha = val;
                    }, 0.0f, 1.0f, 0.15f);
                }
            });
        }
       
        uiPanel.alpha = 0f;

        _SwitcherRootDic["Tab_Btn_01_Switcher"].Activate("Tab_Btn_01_On");
        _SwitcherRootDic["Tab_Btn_02_Switcher"].Activate("Tab_Btn_02_Off");

        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }

        preBoxState = PreBoxState.startInit;
        preBox = PreBox.uketori;

        nowPage = 1;

        miuketoriButtonOn.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
        });

        miuketoriButtonOff.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
        });

        rirekiButtonOn.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

        });

        rirekiButtonOff.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

            SetNowRirekiButtonDelegate();
        });

      
    }

    void SetNowRirekiButtonDelegate()
    {
        pageNum.alpha = 0;

        foreach (var col in pageCollider)
        {
            col.enabled = false;
        }

        SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, true);

        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.5f, () =>
        {
            LeanTween.value(this.gameObject, val =>
            {
                pageNum.alpha = val;
            }, 0.0f, 1.0f, 0.15f);
        });

        uiPanel.alpha = 0f;

        _SwitcherRootDic["Tab_Btn_01_Switcher"].Activate("Tab_Btn_01_Off");
        _SwitcherRootDic["Tab_Btn_02_Switcher"].Activate("Tab_Btn_02_On");

        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }


        preBoxState = PreBoxState.startInit;
        preBox = PreBox.rireki;

        nowPage = 1;

        miuketoriButtonOn.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
        });

        miuketoriButtonOff.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

            SetNowMiuketoriButtonDelegate();
        });

        rirekiButtonOn.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

        });

        rirekiButtonOff.SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

        });



    }

    protected override void OnDestroyRun()
    {
        base.OnDestroyRun();

        SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, false);


        uiPanel.alpha = 0f;

        preBoxState = PreBoxState.non;
        preBox = PreBox.uketori;

        nowPage = 1;

        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }

        SingletonMonoBehaviour<PresentTownLabel>.instance.SetPresentTownLabel();

        SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

    }


    protected override void OnUpdateFirstRun()
    {
        base.OnUpdateFirstRun();

		preBoxState = PreBoxState.startInit;
		preBox = PreBox.uketori;

		nowPage = 1;

		uigrid = grid.GetComponent<UIGrid>();
        uiPanel = grid.GetComponent<UIPanel>();
        uiPanel.alpha = 0;

        pageNum.alpha = 1;

        SetNowMiuketoriButtonDelegate();

        currentLv = UserDataManagerBase.t_user.level;

        SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(() =>
        {
            if (currentLv != UserDataManagerBase.t_user.level)
            {
                SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1f, () =>
                {
                    PlayerCharacter.LocalPlayer.LvUpEffect();

                    SingletonMonoBehaviour<SoundManager>
                                                .instance.PlayJingle(16, null);
                });
            }
        });
    }

    protected override void UpdateRun()
    {
        base.UpdateRun();

        switch (preBoxState)
        {
            case PreBoxState.startInit:

#if _DEBUGLOGFATAL
                DebFunc.Log(preBoxState);
#endif
                pageNum.text = string.Empty;

                presentList = new TUserPresent[] { };

                switch (preBox)
                {
                    case PreBox.uketori:

                        ApiPresentIndex presentIndex = new ApiPresentIndex();

                        presentIndex.SendRequest(() =>
                        {
                            presentList = new TUserPresent[UserDataManagerBase.t_user_present.Length];
                            presentList = UserDataManagerBase.t_user_present;

                            Array.Reverse(presentList);

                            preBoxState = PreBoxState.PageSet;

                            SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("全て受け取る", GetAllPlesents);
                        },
                        () =>
                        {
                            SetErrorPresentAPI();
#if _DEBUGLOGFATAL
                            Debug.LogError("ApiPresentIndex err.");
#endif
                            preBoxState = PreBoxState.non;
                        });
                        break;

                    case PreBox.rireki:

                        SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

                        ApiPresentReceived presentReceived = new ApiPresentReceived();

                        presentReceived.SendRequest(() =>
                        {
                            presentList = new TUserPresent[UserDataManager.instance._TUserPresentReceived.Length];
                            presentList = UserDataManager.instance._TUserPresentReceived;

                            Array.Sort(presentList, CompareDateTimeReverseOrder);

                            preBoxState = PreBoxState.PageSet;
                        },
                        () =>
                        {
                            SetErrorPresentAPI();
                        });
                        break;
                }

                preBoxState = PreBoxState.non;

                break;

            case PreBoxState.PageSet:

#if _DEBUGLOGFATAL
                DebFunc.Log(preBoxState);
#endif

                if (presentList.Length == 0 && preBox == PreBox.uketori)
                {
                    DialogManager.OpenDialogOneButton("プレゼントボックス", "受け取り可能なプレゼントはありません。", "OK", () =>
                    {
						SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, false);
						DialogManager.Close();
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

                    }, () =>
                    {
						SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, false);
						DialogManager.Close();
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    });
                }
                else if (presentList.Length == 0 && preBox == PreBox.rireki)
                {
                    DialogManager.OpenDialogOneButton("プレゼントボックス", "受け取り履歴はありません。", "OK", () =>
                    {
                        SetNowMiuketoriButtonDelegate();
                        
                        preBox = PreBox.uketori;
                        preBoxState = PreBoxState.startInit;

                        DialogManager.Close();
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

                    }, () =>
                    {
                        SetNowMiuketoriButtonDelegate();

                        preBox = PreBox.uketori;
                        preBoxState = PreBoxState.startInit;

                        DialogManager.Close();
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    });
                }

                pageCount = (int)Math.Ceiling((double)presentList.Length / openNum);

                pageNum.text = nowPage.ToString() + "/" + pageCount.ToString();
                            
                preBoxState = PreBoxState.ListAdjust;

                break;

            case PreBoxState.ListAdjust:

#if _DEBUGLOGFATAL
                DebFunc.Log(preBoxState);
#endif

                ListAdjust();

                preBoxState = PreBoxState.non;

                break;

            case PreBoxState.rireki:

                preBoxState = PreBoxState.non;
                break;
        }
    }

    int CompareDateTimeReverseOrder(TUserPresent x, TUserPresent y)
    {
        return DateTime.Compare(DateTime.Parse(y.updated_at), DateTime.Parse(x.updated_at));
    }
    
    void ListAdjust()
    {
        if (pageCount != 0)
        {
            if (nowPage == 1)
            {
                foreach (Transform child in grid.transform)
                {
                    Destroy(child.gameObject);
                }

                int loopNum;

                if (presentList.Length < openNum)
                {
                    loopNum = presentList.Length;
                }
                else
                {
                    loopNum = openNum;
                }

                for (int i = 0; i < loopNum; i++)
                {
                    ItemInstantiate(i);
                }
            }    
            else if (nowPage > 1 && nowPage < pageCount)
            {
                foreach (Transform child in grid.transform)
                {
                    Destroy(child.gameObject);
                }

                int startNum = (nowPage - 1) * openNum;

                for (int i = startNum; i < startNum + openNum; i++)
				{
					ItemInstantiate(i);
				}
            }
            else
            {
                foreach (Transform child in grid.transform)
                {
                    Destroy(child.gameObject);
                }

                int startNum = (nowPage - 1) * openNum;

                for (int i = startNum; i < presentList.Length; i++)
                {
                    ItemInstantiate(i);
                }
            }
            
            StartCoroutine(ResetPosition());

            preBoxState = PreBoxState.non;
        }
        else
        {
            pageNum.text = "0/0";
        }
    }

    void RirekiAdjust()
    {
        
    }

    Coroutine routineWork2;

    IEnumerator ResetPosition()
    {
        LeanTween.cancel(uiPanel.gameObject); // リーンテーンリセット

        if (routineWork2 != null)
        {
            StopCoroutine(routineWork2);

            uiPanel.alpha = 0;
        }

        yield return new WaitForEndOfFrame();

        uigrid.Reposition();
        uiScrollView.ResetPosition();

        routineWork2 = StartCoroutine(Util.WaitSec(0.5f,() => { // uiScrollView.ResetPosition();の後に少し待たないとviewがずれるので
            LeanTween.cancel(uiPanel.gameObject); // リーンテーンリセット

            LeanTween.value(uiPanel.gameObject, (val) =>
            {
                uiPanel.alpha = val;
            }, 0f, 1f, 0.1f).setOnComplete(() =>
            {
                foreach (var col in rirekiMiuketoriCollider)
                {
                    col.enabled = true;
                }

                SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, false);

                foreach (var col in pageCollider)
                {
                    col.enabled = true;
                }

                routineWork2 = null;
            });
        }));
    }

    void ItemInstantiate(int i)
    {
#if _DEBUGLOGFATAL
        DebFunc.Log(preBoxState);
#endif

        var item = Instantiate(presentItem);
        PresentItemSet itemActive = item.GetComponent<PresentItemSet>();
        itemActive._PartsBodyPresentBox = this;

        if (!presentList[i].getFlag)
        {
            itemActive.SetItemButtonReceived();
            itemActive.SetItemEnabledFalse();
        }

        itemActive.SetItemName(presentList[i].commodity_type, presentList[i].commodity_id, presentList[i].param);
        itemActive.SetItemNum(presentList[i].commodity_num);
        itemActive.SetItemComment(presentList[i].message);

        itemActive.SetItemId(presentList[i].id);

        if (preBox == PreBox.uketori)
        {
            itemActive.SetItemLimit(presentList[i].limited_at, presentList[i].non_delete);
        }
        else if (preBox == PreBox.rireki)
        {
            itemActive.SetItemLimit(presentList[i].updated_at, 10);
            itemActive.SetRirekiPlate();
        }

        item.transform.parent = grid.transform;
        item.transform.localScale = new Vector3(1, 1, 1);
    }

    public void PageNext()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);

        
        if (nowPage >= 1 && nowPage < pageCount)
        {
            foreach (var col in rirekiMiuketoriCollider)
            {
                col.enabled = false;
            }

            uiPanel.alpha = 0f;

            nowPage++;

            pageNum.text = nowPage.ToString() + "/" + pageCount.ToString();

			preBoxState = PreBoxState.ListAdjust;
        }
        else if (pageCount > 1)
        {
            foreach (var col in rirekiMiuketoriCollider)
            {
                col.enabled = false;
            }

            uiPanel.alpha = 0f;

            nowPage = 1;

            pageNum.text = nowPage.ToString() + "/" + pageCount.ToString();

			preBoxState = PreBoxState.ListAdjust;
		}
    }

    public void PageBack()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5);

        if (nowPage > 1 && nowPage <= pageCount)
        {
            foreach (var col in rirekiMiuketoriCollider)
            {
                col.enabled = false;
            }

            uiPanel.alpha = 0f;

            nowPage--;

            pageNum.text = nowPage.ToString() + "/" + pageCount.ToString();

			preBoxState = PreBoxState.ListAdjust;
        }
        else if (pageCount > 1)
        {
            foreach (var col in rirekiMiuketoriCollider)
            {
                col.enabled = false;
            }

            uiPanel.alpha = 0f;

            nowPage = pageCount;

            pageNum.text = nowPage.ToString() + "/" + pageCount.ToString();

			preBoxState = PreBoxState.ListAdjust;
		}
    }

    /// <summary>
    /// ReceivedOneItem API
    /// </summary>
    /// <param name="id">t_user_present.id</param>
    public void GetPushButtonItemId(int id, Action Complete, Action Miss)
    {
        int[] idList = new int[] { id };

        int oldTUserPresentNum = UserDataManager.instance._UserDataCur.t_user_present.Length;

        ApiPresentReceive ApiReceive = new ApiPresentReceive();

        ApiReceive.SendRequest(idList, () =>
        {

            int getItemNum = 0;

            foreach (var userPresent in UserDataManager.instance._UserDataCur.t_user_present)
            {
                foreach (var inId in idList)
                {
                    if (inId == userPresent.id)
                    {
                        getItemNum++;
                    }
                }
            }

            if (oldTUserPresentNum - idList.Length != UserDataManager.instance._UserDataCur.t_user_present.Length)
            {
                foreach (var userPresent in UserDataManager.instance._UserDataCur.t_user_present)
                {
                    if (idList[0] == userPresent.id)
                    {
                        switch ((CommodityType)userPresent.commodity_type)
                        {
                            case CommodityType.exp:
                                DialogManager.OpenDialogOneButton("プレゼントボックス", "経験値上限を超えているため受け取る事が出来ませんでした。", "OK", () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                }, () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                });
                                break;
                            case CommodityType.gold:
                            case CommodityType.dia:
                            case CommodityType.gachap:
                            case CommodityType.eventp:
                            case CommodityType.multibattlep:
                            case CommodityType.m_item:
                            case CommodityType.m_material:
                            case CommodityType.m_skill:
                                DialogManager.OpenDialogOneButton("プレゼントボックス", "所持上限数を越えていた為、\n受け取る事ができません。", "OK", () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                }, () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                });
                                break;
                            case CommodityType.m_equip:
                                DialogManager.OpenDialogOneButton("プレゼントボックス", "武具の所持上限数を越えていた為、\n受け取る事ができません。", "OK", () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                }, () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                });
                                break;
                            case CommodityType.m_title:
                            case CommodityType.m_gacha_ticket:
                            case CommodityType.m_staminafull:
                            case CommodityType.m_medal:
                                DialogManager.OpenDialogOneButton("プレゼントボックス", "所持上限数を越えていた為、\n受け取る事ができません。", "OK", () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                }, () =>
                                {
                                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                    DialogManager.Close();
                                });
                                break;

							default:
								DialogManager.OpenDialogOneButton("プレゼントボックス", "所持上限数を越えていた為、\n受け取る事ができません。", "OK", () =>
								{
									SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
									DialogManager.Close();
								}, () =>
								{
									SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
									DialogManager.Close();
								});
								break;
						}
                    }
                }

                // 受け取りボタンOnに戻してあげる

                Miss();

                return;
            }

            for (int i = 0; i < presentList.Length; i++)
            {
                if (presentList[i].id == id)
                {
                    presentList[i].getFlag = false;
                }
            }

            Complete();
        },
        () =>
        {
            SetErrorPresentAPI();

#if _DEBUGLOGFATAL
            Debug.LogError("受け取り失敗");
#endif

            Miss(); // 受け取りボタンOn

            preBoxState = PreBoxState.non;
        });
    }

    static System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);

    public static long GetUnixTime(System.DateTime targetTime)
    {
        targetTime = targetTime.ToUniversalTime();

        TimeSpan elapsedTime = targetTime - UNIX_EPOCH;
        return (long)elapsedTime.TotalSeconds;
    }



    public void GetAllPlesents()
    {
        int getFlagTrueNum = 0;
        for (int i = 0; i < presentList.Length; i++)
        {
            if (presentList[i].getFlag == true)
            {
                getFlagTrueNum++;
            }
        }

        var idArray = new List<int>();
        for (int i = 0; i < presentList.Length; i++)
        {
            if (presentList[i].getFlag == true)
            {
                idArray.Add(presentList[i].id);
            }
        }

        int[] idList = new int[getFlagTrueNum];

        for (int i = 0; i < idArray.Count; i++)
        {
            idList[i] = idArray[i];
        }

        if (idList.Length != 0)
        {
            ApiPresentReceive ApiReceive = new ApiPresentReceive();

            PresentItemSet[] presentsItemSet = grid.GetComponentsInChildren<PresentItemSet>();

            foreach (var presentItemSet in presentsItemSet)
            {
                presentItemSet.SetItemEnabledFalse();
            }

            int oldTUserPresentNum = UserDataManager.instance._UserDataCur.t_user_present.Length;

            ApiReceive.SendRequest(idList, () =>
            {
                // 検査

                int getItemNum = 0;
                List<int> notGetIdList = new List<int>();

                notGetIdList.AddRange(idList);

                foreach (var userPresent in UserDataManager.instance._UserDataCur.t_user_present)
                {
                    foreach (var inId in idList)
                    {
                        if (inId == userPresent.id)
                        {
                            getItemNum++;
                            notGetIdList.Remove(inId);
                        }
                    }
                }


                int errorFatalLog = 0;

                bool post = errorFatalLog == UserDataManager.instance._UserDataCur.t_user_present.Length;
                bool pre = (oldTUserPresentNum == UserDataManager.instance._UserDataCur.t_user_present.Length);


                if (!post && pre)
                {
                    DialogManager.OpenDialogOneButton("プレゼントボックス", "複数種類のアイテムを受け取ろうとしましたが、\n所持アイテムの上限数を超えている為\n受け取る事ができませんでした。", "OK", () =>
                    {
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                        DialogManager.Close();
                    }, () =>
                    {
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                        DialogManager.Close();
                    });

                    foreach (var presentItemSet in presentsItemSet)
                    {
                        presentItemSet.SetItemEnabledTrue();
                    }

                    return;
                }

                if (!post && !pre)
                {
                    DialogManager.OpenDialogOneButton("プレゼントボックス", "武具または素材、ソウルの所持上限数を超えた為、\n一部アイテムがプレゼントボックスに残っています。\n所持アイテムの整理をしてください。", "OK", () =>
                    {
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                        DialogManager.Close();
                    }, () =>
                    {
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                        DialogManager.Close();
                    });
                }


                foreach (var presentItemSet in presentsItemSet)
                {
                    int ngIdInt = 0;

                    foreach (var ngId in notGetIdList)
                    {
                        if (ngId == presentItemSet.itemId)
                        {
                            ngIdInt = ngId;
                        }
                    }

                    if (ngIdInt != 0)
                    {
                        presentItemSet.SetItemButtonReceived();
                    }
                    else
                    {
                        presentItemSet.SetItemEnabledTrue();
                    }
                }

                foreach (var present in presentList)
                {
                    foreach (var id in notGetIdList)
                    {
                        if (id == present.id)
                        {
                            present.getFlag = false;
                        }
                    }
                }
            },
            () =>
            {
                SetErrorPresentAPI();

                foreach (var presentItemSet in presentsItemSet)
                {
                    presentItemSet.SetItemEnabledTrue();
                }
            });

            preBoxState = PreBoxState.non;
        }
    }

    void SetErrorPresentAPI()
    {
        switch (GameApiManager.ERROR_CODE.ToInt())
        {
            case 4180203:

                DialogManager.OpenDialogOneButton("プレゼントボックス", "所有数上限のため受け取れません", "OK", () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                }, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                });
                break;

            case 4180202:
                
                DialogManager.OpenDialogOneButton("プレゼントボックス", "受け取れる品物はありません。", "OK", () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                }, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                });
                break;

            case 4180201:

                DialogManager.OpenDialogOneButton("プレゼントボックス", "不明な品物がありました。", "OK", () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                }, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                });
                break;

            case 4180200:

                DialogManager.OpenDialogOneButton("プレゼントボックス", "処理に失敗しました。", "OK", () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                }, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                });
                break;

            default:

                DialogManager.OpenDialogOneButton("プレゼントボックス", "処理に失敗しました", "OK", () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                }, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    SingletonMonoBehaviour<TownUIManager>.instance.Close();
                });
                break;
        }
    }
}
