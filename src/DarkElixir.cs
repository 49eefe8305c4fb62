/*
 * Tracks a clamped elixir balance for each side and runs six timed effects: heal, attack and
 * defence for the player and for the enemy. StartEffect picks the configured model for an effect
 * type and side, deducts its cost, starts its timer and starts the PlayMaker visuals under the
 * matching holder. Each frame, Update counts down every active effect and applies it to the
 * characters standing on its tile with the matching type. Heal lowers Damaged, attack raises it,
 * and defence sets IsStucked. When a timer drops below zero, StopEffect deactivates that effect.
 * Arena scenes turn the elixir off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DarkElixir : MonoBehaviour {

	public GameObject PlayerHeals;
	public GameObject PlayerAttacks;
	public GameObject PlayerDefences;

	public GameObject EnemyHeals;
	public GameObject EnemyAttacks;
	public GameObject EnemyDefences;

	public Image Heal;
	public Image Attack;
	public Image Defence;

	public DarkElixirModel PlayerHeal;
	public DarkElixirModel PlayerAttack;
	public DarkElixirModel PlayerDefence;
	public DarkElixirModel EnemyHeal;
	public DarkElixirModel EnemyAttack;
	public DarkElixirModel EnemyDefence;

	/// <summary>
	/// Scratch list that is rebuilt for each active effect on every frame.
	/// </summary>
	List<CharacterModel> CharacterModelList;
	/// <summary>
	/// Because the field is public, writing it directly skips the clamping and image fill updates
	/// that Amount performs.
	/// </summary>
	public float _amount;
    public float _amountEnemy;

    private int minValue;
    /// <summary>
    /// This default applies only until Awake replaces it with the configured maximum.
    /// </summary>
    private int maxValue = 6;
    private bool isDarkActive = true;

    /// <summary>
    /// When elixir is off, the getter also zeroes the stored value. The setter clamps to the range
    /// from minValue to maxValue; with a maximum of 6, setting 7.5 stores 6 and setting -2 stores
    /// 0. It then fills each image as balance divided by cost, so a balance of 3 against a cost of
    /// 4 gives 0.75. Each assigned image needs its player model to be non-null.
    /// </summary>
    public float Amount {
		get {
            if (!isDarkActive) {
                _amount = 0;
            }
            return _amount;
        }
		set {
            if (!isDarkActive) {
                _amount = 0;
            } else if (value < minValue) {
                _amount = minValue;
            } else if (value > maxValue) {
                _amount = maxValue;
            } else {
                _amount = value;
            }

            if (Heal != null) {
				Heal.fillAmount = _amount / PlayerHeal.Cost;
			}
			if (Attack != null) {
				Attack.fillAmount = _amount / PlayerAttack.Cost;
			}
			if (Defence != null) {
				Defence.fillAmount = _amount / PlayerDefence.Cost;
			}
		}
	}

    /// <summary>
    /// Unlike Amount, the getter reports 0 when elixir is off without clearing the stored value.
    /// The setter clamps but ignores isDarkActive and updates no images.
    /// </summary>
    public float AmountEnemy {
        get {
            if (!isDarkActive) {
                return 0;
            }
            return _amountEnemy;
        }
        set {
            if (value < minValue) {
                _amountEnemy = minValue;
            }
            else if (value > maxValue) {
                _amountEnemy = maxValue;
            }
            else {
                _amountEnemy = value;
            }
        }
    }

    void Awake () {
        var currentSceneName = SceneManager.GetActiveScene().name;
        // The three arena scenes run with elixir disabled, so Amount always reads 0 there.
        if (currentSceneName == "Arena0" || currentSceneName == "Arena1" || currentSceneName == "Arena2") {
            isDarkActive = false;
        }
        // Runs after the field initializer, so the configured maximum replaces the default of 6.
        maxValue = ValueUtility.Instance.Config.GamePlayVariables.DarkElixir_maxValue;
    }
	
	/// <summary>
	/// All six blocks follow one pattern: subtract the frame time, stop the effect once TimeLeft is
	/// negative, and otherwise apply it. Nothing is applied on the frame that stops it.
	/// </summary>
	void Update () {
		if (PlayerHeal != null) {
			if (PlayerHeal.IsActive) {
				PlayerHeal.TimeLeft -= Time.deltaTime;
				if (PlayerHeal.TimeLeft < 0) {
					StopEffect (PlayerHeal);
				} else {
					// Player heal targets only Troop cards, while every other effect targets all
					// non-Spell cards.
					CharacterModelList = CharactersList.GetList().Where (t => t.Card.Model.Type == CardType.Troop).ToList ();
					foreach (var item in CharacterModelList) {
						if (item.CurrentTile == PlayerHeal.TileTag && PlayerHeal.EffectiveAgainst == item.CharacterType) {
							// EffectAmount is a per-second rate; with 10 and a 0.02 s frame,
							// Damaged drops by 0.2.
							item.Damaged -= PlayerHeal.EffectAmount * Time.deltaTime;
							item.NotifyChange ();
						}
					}
				}
			}
		}
        if (PlayerAttack != null)
        {
            if (PlayerAttack.IsActive)
            {
                PlayerAttack.TimeLeft -= Time.deltaTime;
                if (PlayerAttack.TimeLeft < 0)
                {
                    StopEffect(PlayerAttack);
                }
                else
                {
                    CharacterModelList = CharactersList.GetList().Where(t => t.Card.Model.Type != CardType.Spell).ToList();
                    foreach (var item in CharacterModelList)
                    {
                        if (item.CurrentTile == PlayerAttack.TileTag && PlayerAttack.EffectiveAgainst == item.CharacterType)
                        {
                            item.Damaged += PlayerAttack.EffectAmount * Time.deltaTime;
                            item.NotifyChange();
                        }
                    }
                }
            }
        }

		//Stuck
		if (PlayerDefence != null) {
			if (PlayerDefence.IsActive) {
				PlayerDefence.TimeLeft -= Time.deltaTime;
				if (PlayerDefence.TimeLeft < 0) {
					StopEffect (PlayerDefence);
				} else {
					CharacterModelList = CharactersList.GetList().Where (t => t.Card.Model.Type != CardType.Spell).ToList ();
					foreach (var item in CharacterModelList) {
						if (item.CurrentTile == PlayerDefence.TileTag && PlayerDefence.EffectiveAgainst == item.CharacterType) {
							// This class only ever sets IsStucked to true; stopping the effect
							// leaves it as it is.
							item.IsStucked = true;
							item.NotifyChange ();
						}
					}
				}
			}
		}


		if (EnemyHeal != null) {
			if (EnemyHeal.IsActive) {
				EnemyHeal.TimeLeft -= Time.deltaTime;
				if (EnemyHeal.TimeLeft < 0) {
					StopEffect (EnemyHeal);
				} else {
					CharacterModelList = CharactersList.GetList().Where (t => t.Card.Model.Type != CardType.Spell).ToList ();
					foreach (var item in CharacterModelList) {
						if (item.CurrentTile == EnemyHeal.TileTag && EnemyHeal.EffectiveAgainst == item.CharacterType) {
							item.Damaged -= EnemyHeal.EffectAmount * Time.deltaTime;
							item.NotifyChange ();
						}
					}
				}
			}
		}

		if (EnemyAttack != null) {
			if (EnemyAttack.IsActive) {
				EnemyAttack.TimeLeft -= Time.deltaTime;
				if (EnemyAttack.TimeLeft < 0) {
					StopEffect (EnemyAttack);
				} else {
					CharacterModelList = CharactersList.GetList().Where (t => t.Card.Model.Type != CardType.Spell).ToList ();
					foreach (var item in CharacterModelList) {
						if (item.CurrentTile == EnemyAttack.TileTag && EnemyAttack.EffectiveAgainst == item.CharacterType) {
							item.Damaged += EnemyAttack.EffectAmount * Time.deltaTime;
							item.NotifyChange ();
						}
					}
				}
			}
		}


		//Stuck
		if (EnemyDefence != null) {
			if (EnemyDefence.IsActive) {
				EnemyDefence.TimeLeft -= Time.deltaTime;
				if (EnemyDefence.TimeLeft < 0) {
					StopEffect (EnemyDefence);
				} else {
					CharacterModelList = CharactersList.GetList().Where (t => t.Card.Model.Type != CardType.Spell).ToList ();
					foreach (var item in CharacterModelList) {
						if (item.CurrentTile == EnemyDefence.TileTag && EnemyDefence.EffectiveAgainst == item.CharacterType) {
							item.IsStucked = true;
							item.NotifyChange ();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// The incoming model supplies only EffectType; it is then replaced by this component's
	/// configured slot for that type and side.
	/// </summary>
	public void StartEffect(DarkElixirModel darkElixirModel, bool IsEnemy = false)
	{
		GameObject effectHolder = null;
		switch (darkElixirModel.EffectType) {
		case EffectType.Attack:
			if (IsEnemy) {
				darkElixirModel = EnemyAttack;
				effectHolder = EnemyAttacks;
			} else {
				darkElixirModel = PlayerAttack;
				effectHolder = PlayerAttacks;
			}
			break;
		case EffectType.Heal:
			if (IsEnemy) {
				darkElixirModel = EnemyHeal;
				effectHolder = EnemyHeals;
			} else {
				darkElixirModel = PlayerHeal;
				effectHolder = PlayerHeals;
			}			
			break;
		case EffectType.Defence:
			if (IsEnemy) {
				darkElixirModel = EnemyDefence;
				effectHolder = EnemyDefences;
			} else {
				darkElixirModel = PlayerDefence;
				effectHolder = PlayerDefences;
			}			
			break;
		default:
			break;
		}

        // Affordability is checked only while the AI is active; otherwise the effect starts
        // regardless of balance.
        if (darkElixirModel == null || (PomeloScript.Instance.IsAIActive && darkElixirModel.Cost > (IsEnemy ? AmountEnemy : Amount))) {
            return;
        }

		// The enemy balance is charged only with the AI active, while the player is always
		// charged. Amount's clamp keeps the result at minValue or above; for example, 5 minus a
		// cost of 3 leaves 2.
		if (IsEnemy) {
            if (PomeloScript.Instance.IsAIActive) {
                AmountEnemy -= darkElixirModel.Cost;
            }
		} else {
			Amount -= darkElixirModel.Cost;
		}


        // Starting an effect that is already running restarts its full duration.
        darkElixirModel.TimeLeft = darkElixirModel.Duration; 
        darkElixirModel.IsActive = true;


        // Each child of the holder is activated. Its first PlayMakerFSM, found on itself or a
        // child, receives the duration in its Duration float and then the Start event.
        foreach (Transform item in effectHolder.transform) 
		{			
			item.gameObject.SetActive (true);
			var fsm = item.GetComponentInChildren<PlayMakerFSM>();
			var duration = fsm.FsmVariables.GetFsmFloat("Duration");
			duration.Value = darkElixirModel.Duration;						
			fsm.SendEvent ("Start");
		}

	}

    private void StopEffect(DarkElixirModel darkElixirModel)
    {
        darkElixirModel.IsActive = false;  
    }
}
