/// <summary>
/// Enemy breed kinds: none at zero, then ten breeds numbered one to ten.
/// </summary>
public enum EnemyBreed {
 none = 0,
 human = 1,
 beast = 2,
 bird = 3,
 undead = 4,
 insect = 5,
 dragon = 6,
 machine = 7,
 demon = 8,
 plant = 9,
 demi_human = 10,
}
