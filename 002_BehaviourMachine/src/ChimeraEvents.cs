/*
 * Drives the Chimera boss's run and shot behaviour. RunCountCheck and RunAfterCheckHp pick the
 * next global FSM event, which is sent from the master client only. RunAfterEventSelector rewrites
 * the Chase node inside the RUN state so that it ends with an event or a forced attack. Shots are
 * split in two: CallOnFire registers the local shot action and the master broadcasts its random
 * values. Update then fires each action once both its action and its parameters are present under
 * the same shot name.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class ChimeraEvents : BossEvents {
    public BehaviourMachine.ChaseAction _RunAfterChaseNode;
	public int RunCount;
    public ForceRunDirection forceRunDirection;

    /// <summary>
    /// Shot actions keyed by their shot object name, waiting for parameters from the network.
    /// </summary>
    Dictionary<string, BehaviourMachine.ChimeraShotAction> recentShotActions = new Dictionary<string, BehaviourMachine.ChimeraShotAction>();
    struct ShotActionParameter
    {
        public FixedVector2 ranges;
        public FixedVector3 warpVector;
        public ShotActionParameter(FixedVector2 ranges, FixedVector3 warpVector)
        {
            this.ranges = ranges;
            this.warpVector = warpVector;
        }
    }
    /// <summary>
    /// Parameters received per shot name. An entry waits here until a matching action exists in
    /// recentShotActions.
    /// </summary>
    Dictionary<string, ShotActionParameter> requestedShotActionParameters = new Dictionary<string, ShotActionParameter>();
    /// <summary>
    /// Keys matched in Update, removed after the loop because a dictionary cannot be changed while
    /// it is being enumerated.
    /// </summary>
    readonly List<string> removee = new List<string>(10);
    protected override void OnEnable()
    {
        base.OnEnable();
        RunCount = 0;
    }
	/// <summary>
	/// On the third consecutive call, RunCount reaches 3 and bounce is forced. Otherwise
	/// Random.Range(0,10) yields 0–9, so values 6–9 (a 4 in 10 chance) also bounce. Either bounce
	/// resets the count. Any other result returns to the centre without resetting.
	/// </summary>
	public void RunCountCheck(){
		RunCount++;
		if(RunCount > 2){
			RunCount = 0;
            bossCharacter.currentChildFsm.enabledState.SendEventMasterOnly((int)GlobalEvent._BounceMiddle);
			return;
		}
        if(Random.Range(0,10) > 5){
            RunCount = 0;
            bossCharacter.currentChildFsm.enabledState.SendEventMasterOnly((int)GlobalEvent._BounceMiddle);
            return;
        }
        bossCharacter.currentChildFsm.enabledState.SendEventMasterOnly((int)GlobalEvent._ReturnToCenter);
    }

    public void RunAfterCheckHp(){
        BattleParam bp = bossCharacter._BattleParam;
        // With hp_max 1000, hp 500 still counts as the upper half and pushes out the wall. hp 499
        // takes the alternate branch.
        if(bp.hp >= bp.hp_max/2f){
            bossCharacter.currentChildFsm.enabledState.SendEventMasterOnly((int)GlobalEvent._PushOutWall);
        }else{
            // The chase node is reconfigured before the event is sent, so the run that follows
            // uses the new setup.
            RunAfterEventSelector();
            bossCharacter.currentChildFsm.enabledState.SendEventMasterOnly((int)GlobalEvent._PushOutWallAltAfter);
        }
    }
    
    /// <summary>
    /// Cases 0 and 1 set a success event with no forced attack. Cases 2 and 3 clear success and
    /// force attack 7 or 8.
    /// </summary>
    public void RunAfterEventSelector(){
        if(_RunAfterChaseNode == null){
            GetChaseNode();
        }
        _RunAfterChaseNode.success = null;
        int atkNum = 0;
        switch(Random.Range(0,4)){
        case 0:
            _RunAfterChaseNode.success = 
                BehaviourMachine.GlobalBlackboard.Instance.GetFsmEvent(
                (int)GlobalEvent._PushOutWall
            );
            break;
        case 1:
            _RunAfterChaseNode.success = BehaviourMachine.GlobalBlackboard.Instance.GetFsmEvent(
                (int)GlobalEvent._MoveToCoverInsideFront);
            break;
        case 2:
            atkNum = 7;
            break;
        case 3:
            atkNum = 8;
            break;
        default:
            break;
        }
        _RunAfterChaseNode.hitBoxArr = null;
        if(atkNum == 0){
            _RunAfterChaseNode.forceAtk = false;
            return;
        }

        _RunAfterChaseNode.forceAtk = true;
        foreach(HitBox hitBox in bossCharacter._hitBoxes){
            if(hitBox._AttackNum == atkNum){
                // If several hit boxes share the attack number, the last one found is kept. If
                // none match, hitBoxArr stays null while forceAtk is true.
                _RunAfterChaseNode.hitBoxArr = new HitBox[]{hitBox};
            }
        }
    }
    /// <summary>
    /// Takes the first ChaseAction in the CHASE tree of the RUN state, comparing names without
    /// case. break exits only the tree loop, so later RUN states are still searched.
    /// </summary>
    void GetChaseNode() {
        foreach(StateList state in _StateList) {
            if(state._stateName.ToUpper().Equals("RUN")) {
                BehaviourMachine.BehaviourTree[] trees = state._childObj.GetComponents<BehaviourMachine.BehaviourTree>();
                foreach(BehaviourMachine.BehaviourTree tree in trees) {
                    if(tree.stateName.ToUpper().Equals("CHASE")) {
                        _RunAfterChaseNode = tree.GetNodes().Where(n => n.GetType() == typeof(BehaviourMachine.ChaseAction)).First() as
                            BehaviourMachine.ChaseAction;
                        break;
                    }
                }
            }
        }
    }
    
    public void CallOnFire(BehaviourMachine.ChimeraShotAction shotAction, float _add_rand_curve, float _add_rand_angle, Vector3 _warp_vec) {
        // Registered on every client, so Update can pair it with the parameters the RPC delivers.
        recentShotActions[shotAction._shotObj.name] = shotAction;

        if(PhotonNetwork.isMasterClient){
            bossCharacter.photonView.RPC("ChimeraOnFire", PhotonTargets.All,
                shotAction._shotObj.name, new FixedVector2(new Vector2(_add_rand_curve, _add_rand_angle)), new FixedVector3(_warp_vec));
        }
    }

    public void OnFire(string bulletName, FixedVector2 ranges, FixedVector3 warpvector)
    {
        // A newer request for the same name overwrites one that is still pending.
        requestedShotActionParameters[bulletName] = new ShotActionParameter(ranges, warpvector);
    }

    protected override void Update()
    {
        base.Update();
        if (requestedShotActionParameters.Count > 0)
        {
            foreach (var item in requestedShotActionParameters)
            {
                // Requests without a registered action stay pending and are retried on later
                // frames.
                if (recentShotActions.ContainsKey(item.Key))
                {
                    recentShotActions[item.Key].Fire(item.Value.ranges.fvalue.x, item.Value.ranges.fvalue.y, item.Value.warpVector.fvalue);
                    removee.Add(item.Key);
                }
            }

            for (int i = 0, cnt = removee.Count; i < cnt; i++) {
                recentShotActions.Remove(removee[i]);
                requestedShotActionParameters.Remove(removee[i]);
            }
            removee.Clear();
        }
    }

    [System.Serializable]
    public struct ForceRunDirection
    {
        public float min;
        public float max;
    }
}
