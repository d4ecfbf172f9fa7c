/*
 * Enumerations for the card game: card rarity and type, what a skill may target, whose turn it is,
 * and the game phase.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public enum Rarity
{
    Common,
    Uncommon,
    Rare,
    Draft,
    All
}

public enum CardType
{
    Creature,
    Skill,
    All
}

public enum Target
{
    Creatures,
    None,
    HandCards,
    EnemyCreatures,
    OwnCreatures
}

public enum PlayerTurn
{
    MasterTurn,
    OtherTurn
}

public enum GameState
{
    PreGame,
    Draft,
    PlayerTurn,
    CombatPhase,
    CardSelection
}
