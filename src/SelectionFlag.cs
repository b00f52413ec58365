/*
 * Combinable selection flags with prebuilt masks; Any is 127, which sets all seven single bits,
 * and UnitOrEmpty is 0, the same as None.
 */
using System;

[Flags]
public enum SelectionFlag : int
{
	None = 0,
	EmptyField = 1,
	PlayerUnit = 1 << 1,
	PlayerOrEmpty = EmptyField | PlayerUnit,
	EnemyUnit = 1 << 2,
	EnemyOrEmpty = EmptyField | EnemyUnit,
	AliveUnit = PlayerUnit | EnemyUnit,
	AliveOrEmpty = EmptyField | PlayerUnit | EnemyUnit,
	Fortification = 1 << 3,
	DeadUnit = 1 << 4,
	UnitOrEmpty = 0,
	SelectedUnit = 1 << 5,
	Town = 1 << 6,
	Any = (1 << 7) - 1
}
