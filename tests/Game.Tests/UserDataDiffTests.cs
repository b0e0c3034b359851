using System;
using UnityEngine;
using Xunit;

/// <summary>How a server reply is applied to the user data: UserDataManagerBase.UpdateTXxx and the *Diff classes.</summary>
public class UserDataDiffTests : Host
{
	readonly UserDataManagerBase users;

	public UserDataDiffTests()
	{
		users = new GameObject("UserDataManager").AddComponent<UserDataManagerBase>();
		// What the manager holds before a reply arrives: Unity's serializer gives the serialized
		// UserData a user and empty tables (the engine stand-in leaves them null).
		users._UserDataCur.t_user = new TUser { id = 9, gold = 100, dia = 10 };
		users._UserDataCur.t_user_equip = new TUserEquip[0];
	}

	static TUserEquip Equip(long id, int exp, int durability = 50) => new TUserEquip { id = id, exp = exp, durability = durability };

	[Fact]
	public void AnEquipReplyPutsNewRowsInAddChangedRowsInUpAsDeltasAndBecomesCurrent()
	{
		TUserEquip[] before = { Equip(1, 10), Equip(2, 5), Equip(4, 0) };
		users._UserDataCur.t_user_equip = before;

		// Row 1 gained exp and lost durability, row 2 is unchanged, row 3 is new, row 4 is gone.
		TUserEquip[] reply = { Equip(1, 30, 45), Equip(2, 5), Equip(3, 0) };
		UserDataManagerBase.UpdateTUserEquip(reply);

		Assert.Same(reply, UserDataManagerBase.t_user_equip);
		Assert.Same(before, users._UserDataLast.t_user_equip);
		Assert.Equal(3, Assert.Single(users._UserDataAdd.t_user_equip).id);
		TUserEquip up = Assert.Single(users._UserDataUp.t_user_equip);
		Assert.Equal(1, up.id);
		Assert.Equal(20, up.exp);
		Assert.Equal(-5, up.durability);
		Assert.Equal(0, up.equip_id);
		Assert.Same(reply[0], Assert.Single(users._UserDataUpCurRef.t_user_equip));
	}

	[Fact]
	public void AnUnchangedReplyGivesNoUpOrAddRows()
	{
		users._UserDataCur.t_user_equip = new[] { Equip(1, 10) };
		UserDataManagerBase.UpdateTUserEquip(new[] { Equip(1, 30) });
		Assert.Single(users._UserDataUp.t_user_equip);

		// The next reply holds the same values: the deltas of the previous reply must not remain.
		UserDataManagerBase.UpdateTUserEquip(new[] { Equip(1, 30) });
		Assert.Empty(users._UserDataUp.t_user_equip);
		Assert.Empty(users._UserDataAdd.t_user_equip);
		Assert.Empty(users._UserDataUpCurRef.t_user_equip);
	}

	[Fact]
	public void AUserReplyGivesTheFieldDeltasAndNullWhenNothingMoved()
	{
		TUser before = UserDataManagerBase.t_user;
		UserDataManagerBase.UpdateTUser(new TUser { id = 9, gold = 130, dia = 5, name = "renamed" });

		TUser up = users._UserDataUp.t_user;
		Assert.Equal(9, up.id);
		Assert.Equal(30, up.gold);
		Assert.Equal(-5, up.dia);
		Assert.Equal(0, up.exp);
		Assert.Same(before, users._UserDataLast.t_user);
		Assert.Equal(130, UserDataManagerBase.t_user.gold);

		UserDataManagerBase.UpdateTUser(new TUser { id = 9, gold = 130, dia = 5 });
		Assert.Null(users._UserDataUp.t_user);
	}

	[Fact]
	public void ATableMissingFromTheReplyLeavesTheUserDataAsItWas()
	{
		TUser user = UserDataManagerBase.t_user;
		TUserEquip[] equip = { Equip(1, 10) };
		users._UserDataCur.t_user_equip = equip;
		UserDataManagerBase.UpdateTUserEquip(new[] { Equip(1, 10), Equip(2, 0) });
		TUserEquip[] add = users._UserDataAdd.t_user_equip;
		TUserEquip[] current = UserDataManagerBase.t_user_equip;

		UserDataManagerBase.UpdateTUser(null);
		UserDataManagerBase.UpdateTUserEquip(null);

		Assert.Same(user, UserDataManagerBase.t_user);
		Assert.Same(current, UserDataManagerBase.t_user_equip);
		Assert.Same(add, users._UserDataAdd.t_user_equip);
		Assert.Same(equip, users._UserDataLast.t_user_equip);
	}
}
