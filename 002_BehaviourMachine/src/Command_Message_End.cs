/*
 * Closes the current speech balloon or monolog, either on a mouse click or, with _timeEnd set, by
 * fading it out once _time seconds have passed. OnFinish hides both kinds and passes control on.
 */
using UnityEngine;

public class Command_Message_End : CommandCompornent
{
    public bool _timeEnd;
    public float _time;

    private float _time_count;
    private bool command_end;

	public override bool OnInit()
    {
        _time_count = 0.0f;
        command_end = false;
        if (Panel_Scenario.instance._fukidashi != null || Panel_Scenario.instance._monolog != null)
        {
            // With a message on screen the command waits in OnRun; with none it finishes
            // immediately.
            return false;
        }
        return true;
    }

    public override bool OnRun()
    {

        if (Panel_Scenario.instance._fukidashi != null || Panel_Scenario.instance._monolog != null)
        {
            //メッセージ終わる
            if(Input.GetMouseButtonDown(0) && _timeEnd == false)
            {
                return true;
            }

            // With _timeEnd set, clicks are ignored: with _time 2, the fade starts on the first
            // frame after more than 2 s have been counted, and the command ends when
            // MessageEndFinish sets command_end.
            if(_timeEnd == true && _time < _time_count)
            {
                if(Panel_Scenario.instance.useMessage == true)
                {
                    Panel_Scenario.instance.MessageFadeOut(-1, MessageEndFinish);
                }
                if (Panel_Scenario.instance.useMonolog == true)
                {
                    Panel_Scenario.instance.MonologFadeOut(-1, MessageEndFinish);
                }
                return command_end;
            }
            _time_count += Time.deltaTime;
        }
        else
        {
            // The message is already gone, so there is nothing to close.
            return true;
        }
        return command_end;
    }

    private void MessageEndFinish()
    {
        command_end = true;
    }

    public override void OnFinish()
    {
        Panel_Scenario.instance.HideMessage();
        Panel_Scenario.instance.HideMonolog();
        _time_count = 0.0f;
        base.OnFinish();
    }
}
