/*
 * Plays a looping sound effect through SoundManager for as long as the node is active. With a
 * positive _nodeId, each Update looks up the sound node under an id offset by the owner's photon
 * view and restarts the sound if it is gone. With _nodeId 0 it plays once and then just reports
 * Running. OnDisable stops the node and the handle and sets disabled, so Update returns Success
 * until the next OnEnable clears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BehaviourMachine
{
	/// <summary>
    /// Play a sound in the Target.
    /// </summary>
    [NodeInfo(category = "Extends/Sound/",
              icon = "Animation",
              description = "Play a sound in the Target.")]
    public class LoopSE : CharacterAction
    {
			public int _category;                                    // 再生するカテゴリ
			public int _index;                                    // 再生するインデックス
			public int _nodeId;                                                // サウンド管理用ノードID

		private bool _isEnd;                                                // 終了したか
		/// <summary>
		/// Set by OnDisable and cleared by OnEnable. While it is set, Update does nothing but
		/// return Success.
		/// </summary>
		bool disabled = false;                                                // 止められた

		private SoundManager.PlayHandle playHandle;                                    // サウンドハンドル
		private SoundManager _SoundManager;                                            // SoundManager

        //constructor
        public LoopSE()
            : base()
		{
		}

		//ノードの初期化
		public override void Awake()
		{
			base.Awake();
			Reset();
		}

		//デフォルト値にセット
		public override void Reset()
		{
			base.Reset();
			if(Application.isPlaying) 
				this._SoundManager = SoundManager.instance;
		}

		//アクティベートされる度実行
		public override void OnEnable()
		{
			base.OnEnable();
			this._isEnd = false;
            this.disabled = false;
		}

		//update and return Status
		public override Status Update()
		{
			//Stopを受けている場合は次のターン以降に処理させる
			if (disabled)
				return Status.Success;
			// After a one-shot play without a node id, later frames keep the node Running without
			// starting another sound.
			if (_isEnd)
				return Status.Running;

			base.Update();
			// Reset assigns the manager only while the application is playing, so it is looked up
			// lazily here as well.
			if (this._SoundManager == null) this._SoundManager = SoundManager.instance;
			if (_nodeId > 0)
			{
				// Looking the node up first means a sound that is still playing is not started a
				// second time on each frame.
				playHandle = this._SoundManager.GetSENode(getNodeId());

				if (playHandle == null)
				{
					playHandle = this._SoundManager.PlaySE(_category, _index, 0f, true, getNodeId());
				}
			}
			else
			{
				playHandle = this._SoundManager.PlaySE(_category, _index, 0f, true);
				this._isEnd = true;
			}

			return Status.Running;
		}

		public override void OnDisable()
		{
			base.OnDisable();
			if (this._SoundManager == null) this._SoundManager = SoundManager.instance;

			//サウンドノード停止
			if (_nodeId > 0)
				this._SoundManager.StopSENode(getNodeId());

			//ハンドルを消す
			if (playHandle != null)
			{
				playHandle.Stop();
				playHandle = null;
			}

			disabled = true;
		}

		// nodeIdのゲッター
		public int getNodeId()
		{
			// Spreads node ids per networked owner. For example, _nodeId 3 with viewID 12 gives
			// 12003. The player check comes before the enemy check, and with neither set the raw
			// id is returned.
			if(player != null)
				return _nodeId + player.photonView.viewID * 1000;
			if (enemy != null)
				return _nodeId + enemy.photonView.viewID * 1000;
			return _nodeId;
		}
	}
}
