/*
 * Lets the player drag a level card onto a board of 3 rows by 10 tiles and drop it there. An
 * outside caller starts a drag through GetPointedCard, which records the card and either prepares
 * a unit card or spawns a spell preview. Update then follows the mouse each frame, asks
 * GetPointedTile which tile is under the pointer and tints tiles; on mouse release it spawns units
 * or starts the spell, reports the deploy over the network when online, and sends analytics and a
 * LevelCardDragMessage. Start must run first, since it builds the tile lookup tables and finds the
 * scene objects the other methods use.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeControl;
using System.Linq;
using Assets.Scripts.Utilities;

public class DragAndDropCard : MonoBehaviour, IPause
{

	/// <summary>
	/// Sprite shown under the pointer while a unit card is dragged; Start caches its SpriteRenderer
	/// in CardSprite.
	/// </summary>
	public GameObject DragedCard;
	private SpriteRenderer CardSprite;
	private GameObject characterObject;

	/// <summary>
	/// Idle sprites already loaded, keyed by card name, so each is fetched from Resources once; a
	/// null result is stored but treated as a miss and loaded again.
	/// </summary>
	private Dictionary<CardName, Sprite> charactersIdleSprite = new Dictionary<CardName, Sprite>();

	/// <summary>
	/// Card object passed to GetPointedCard; it stays set from the start of a drag until release.
	/// </summary>
	private GameObject target;
	/// <summary>
	/// Tile under the pointer this frame, or null; on release it decides where the card lands, and
	/// it may be moved to tile 5 first.
	/// </summary>
	private HoverTarget hoverTarget;

	/// <summary>
	/// Together with lastbound, the last tile GetPointedTile found; it is returned again without
	/// scanning while the pointer stays inside those bounds.
	/// </summary>
	private HoverTarget pointedTarget;

	/// <summary>
	/// Tile tints; only their RGB matters, since each painter copies the tile's own alpha in before
	/// assigning.
	/// </summary>
	private Color defaultColor = new Color(1f, 1f, 1f, 1f);
	private Color activeColor = new Color(0.8f, 1f, 0.8f, 1f);
	private Color hoverColor = new Color(0f, 1f, 0f, 1f);
	private Color unallowableColor = new Color(1f, 0f, 0f, 1f);

	/// <summary>
	/// Offsets from the tile position for two- and three-unit cards; the sign and size of each y
	/// also choose the unit's slot in the tile.
	/// </summary>
	private Vector2[] TwoPositions = new Vector2[]{ new Vector2(-0.25f, 0.25f), new Vector2(0.25f, -0.25f) };
	private Vector2[] ThreePositions = new Vector2[]{ new Vector2(-0.25f, 0.2f), new Vector2(0.25f, 0.25f), new Vector2(0f, -0.25f) };
	/// <summary>
	/// Spell preview's scale as instantiated, kept so the per-row scaling starts from the same base
	/// each frame instead of compounding.
	/// </summary>
	private Vector3 SpellScale = new Vector3(0f, 0f, 0f);

	bool isMouseDrag;
	LevelCardController levelCardController;
	CharacterModel spellModel;
	SpellController spellController;
	/// <summary>
	/// Friendly building already on the hovered tile, or on tile 5 when the enemy half is hovered;
	/// a non-null value blocks the drop.
	/// </summary>
	CharacterModel buildingOnPosition;

	/// <summary>
	/// Tiles 1-5 of each row, the player's half, and all 30 tiles; both are filled by Start.
	/// </summary>
	List<SpriteRenderer> FriendTiles = new List<SpriteRenderer>();
	List<SpriteRenderer> AllTiles = new List<SpriteRenderer>();

	/// <summary>
	/// Per-row lists pairing each tile's sprite bounds with its hover data, in tile order 1 to 10,
	/// searched by GetPointedTile.
	/// </summary>
	List<Tuple<Bounds, HoverTarget>> row1Tiles = new List<Tuple<Bounds, HoverTarget>>();
	List<Tuple<Bounds, HoverTarget>> row2Tiles = new List<Tuple<Bounds, HoverTarget>>();
	List<Tuple<Bounds, HoverTarget>> row3Tiles = new List<Tuple<Bounds, HoverTarget>>();

	/// <summary>
	/// Record which tint each tile set last got so the painters can skip repainting; every
	/// assignment leaves at most one flag true, and clearing all four forces the next painter call
	/// to repaint.
	/// </summary>
	bool FriendActColor = false,
	     FriendDefColor = false,
			 AllActColor = false,
			 AllDefColor = false;

	bool pause;

	GameObject levelController;

	PlayMakerFSM CardAnalytics;

	/// <summary>
	/// Vertical band of each row, taken from the row's first tile and widened to its collider
	/// height.
	/// </summary>
	float tile1MinY, tile1MaxY;
	float tile2MinY, tile2MaxY;
	float tile3MinY, tile3MaxY;

	Bounds lastbound;

	/// <summary>
	/// Card being dragged when it is a building or character; spells use spellModel instead.
	/// </summary>
	LevelCardModel tempCard;

	/// <summary>
	/// One board tile: its 1-based row and tile number, the spawn position on it, and its sprite to
	/// tint.
	/// </summary>
	class HoverTarget
	{
		public int TileNum;
		public int RowNum;
		public Vector3 Position;
		public SpriteRenderer Sprite;
	}

	void Start()
	{
		var b1 = TilesObjects.Instance.GetTile(1, 1).GetComponent<SpriteRenderer>().bounds;
		var b2 = TilesObjects.Instance.GetTile(2, 1).GetComponent<SpriteRenderer>().bounds;
		var b3 = TilesObjects.Instance.GetTile(3, 1).GetComponent<SpriteRenderer>().bounds;

		{
			var col1 = TilesObjects.Instance.GetTile(1, 1).GetComponent<BoxCollider>();
			var col2 = TilesObjects.Instance.GetTile(2, 1).GetComponent<BoxCollider>();
			var col3 = TilesObjects.Instance.GetTile(3, 1).GetComponent<BoxCollider>();

			// Example: a collider 1.2 high on a sprite 1.0 high gives yBolder 0.1, so the band
			// runs from 0.1 below the sprite to 0.1 above it; if the collider is not taller, the
			// band is left unset.
			float yBolder = (col1.size.y - b1.size.y)/2;
			if (yBolder > 0) {
				tile1MinY = b1.min.y - yBolder;
				tile1MaxY = b1.max.y + yBolder;
			}
			yBolder = (col2.size.y - b2.size.y)/2;
			if (yBolder > 0) {
				tile2MinY = b2.min.y - yBolder;
				tile2MaxY = b2.max.y + yBolder;
			}
			yBolder = (col3.size.y - b3.size.y)/2;
			if (yBolder > 0) {
				tile3MinY = b3.min.y - yBolder;
				tile3MaxY = b3.max.y + yBolder;
			}
		}

		for (int y = 1; y <= 3; y++)
		{
			for (int x = 1; x <= 10; x++)
			{
				var tile = TilesObjects.Instance.GetTile(y, x);
				var s = tile.GetComponent<SpriteRenderer>();
				HoverTarget target = new HoverTarget() {
					RowNum = y,
					TileNum = x,
					Sprite = s,
					Position = CharactersController.getPositionOnTile(tile)
				};
				Bounds b = s.bounds;
				// The last tile's bounds reach two extra tile widths to the right, so a pointer
				// just past the board's right edge still hits tile 10.
				if (x == 10) {
					b.max = new Vector3(b.max.x + b.size.x * 2, b.max.y, b.max.z);
				}

				if (y == 1) {
					this.row1Tiles.Add(new Tuple<Bounds, HoverTarget>(b, target));
				} else if (y == 2) {
					this.row2Tiles.Add(new Tuple<Bounds, HoverTarget>(b, target));
				} else {
					this.row3Tiles.Add(new Tuple<Bounds, HoverTarget>(b, target));
				}

				if (x <= 5) {
					FriendTiles.Add(s);
				}
				AllTiles.Add(s);
			}
		}

		// Scene objects are looked up only if not already assigned; the CardAnalytics object is
		// found by name and must exist.
		if (levelController == null)
			levelController = CharactersObjects.Instance.levelController.gameObject;

		if (CardAnalytics == null)
			CardAnalytics = GameObject.Find("CardAnalytics").GetComponent<PlayMakerFSM>();

		CardSprite = DragedCard.GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Update does nothing while paused; the drag sprite is cleared, but the drag state is left as
	/// is until Resume.
	/// </summary>
	public void Pause()
	{
		pause = true;
		CardSprite.sprite = null;
	}

	public void Resume()
	{
		pause = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (!pause)
		{
			// Release: place the dragged card on the hovered tile or cancel the drag, then tint
			// all tiles back and clear the drag state.
			if (Input.GetMouseButtonUp(0))
			{
				isMouseDrag = false;
				if (tempCard != null)
				{

					// Prefab for the units to spawn is looked up here by card name.
					characterObject = CharactersObjects.Instance.GetCharacter(tempCard.Card.Model.CardName);
					CardSprite.sprite = null;
				}
				if (hoverTarget != null) 
				{
					// The card's model is read now, before the state is cleared, and goes into the
					// drag message.
					LevelCardModel levelcardMod = levelCardController.getModel();
					if (CardAnalytics == null)
						CardAnalytics = GameObject.Find("CardAnalytics").GetComponent<PlayMakerFSM>();

					if (tempCard != null)
					{
						if (buildingOnPosition == null)
						{
							// Units other than the miner cannot go past tile 5: a drop on the
							// enemy half is moved to tile 5 of the same row, and that is also the
							// tile the deploy message reports.
							if (hoverTarget.TileNum > 5 && tempCard.Card.Model.CardName != CardName.miner)
							{
								if (hoverTarget.RowNum == 1)
								{
									hoverTarget = this.row1Tiles.Where(h => h.Item2.TileNum == 5).FirstOrDefault().Item2;
								}
								else if (hoverTarget.RowNum == 2)
								{
									hoverTarget = this.row2Tiles.Where(h => h.Item2.TileNum == 5).FirstOrDefault().Item2;
								}
								else
								{
									hoverTarget = this.row3Tiles.Where(h => h.Item2.TileNum == 5).FirstOrDefault().Item2;
								}
							}

							// One offset per unit for counts 1 to 4. For four units on tile 3 the
							// pair is copied and shifted 0.5 left, giving (-0.25,0.25),
							// (-0.75,0.25), (0.25,-0.25) and (-0.25,-0.25); on tile 1 the shift
							// goes 0.5 right instead.
							Vector2[] Positions = new Vector2[]{ new Vector2(0f, 0f) };
							if (tempCard.Card.Model.Count == 2)
							{
								Positions = new Vector2[]{ TwoPositions[0], TwoPositions[1] };
							}
							else if (tempCard.Card.Model.Count == 3)
							{
								Positions = new Vector2[]{ ThreePositions[0], ThreePositions[1], ThreePositions[2] };
							}
							else if (tempCard.Card.Model.Count == 4)
							{
								float koef = -0.5f;
								if (hoverTarget.TileNum == 1)
									koef *= -1;
								Vector2[] TwoPoss = new Vector2[2];
								// Vector2 is a struct, so the copy can be shifted without changing
								// TwoPositions.
								TwoPositions.CopyTo(TwoPoss, 0);
								TwoPoss[0].x += koef;
								TwoPoss[1].x += koef;
								Positions = new Vector2[]{ TwoPositions[0], TwoPoss[0], TwoPositions[1], TwoPoss[1] };
							}

							CharacterModel lastCharecter = null;
							for (int i = 0; i < tempCard.Card.Model.Count; i++)
							{
								CharacterModel model = new CharacterModel();
								model.Card = new ModelRef<CardModel>(tempCard.Card.Model.Clone());
								model.CharacterType = CharacterType.FRIEND;
								// TileRow holds tile 0 of the row, while CurrentTileRow holds the
								// row number.
								model.TileRow = TilesObjects.Instance.GetTile(hoverTarget.RowNum, 0);
								model.CurrentTileRow = hoverTarget.RowNum;
								// A miner spawns at tile 1 of the row and is given the hovered
								// tile as its target, which may be on the enemy half.
								if (model.Card.Model.CardName == CardName.miner)
								{
									GameObject currTile = TilesObjects.Instance.GetTile(hoverTarget.RowNum, 1);
									model.Position = CharactersController.getPositionOnTile(currTile);
									model.TargetPosition = hoverTarget.Position;
								}
								else
								{
									model.Position = hoverTarget.Position;
								}
								// Slot from the offset's y: (0.25,-0.25) gives 3, (-0.25,0.25)
								// gives 1, and (-0.25,0.2) or the single-unit (0,0) gives 2,
								// because 0.2 is not above 0.22.
								if (Positions[i].y < 0)
								{
									model.PosInTile = 3;
								}
								else if (Positions[i].y > 0.22f)
								{
									model.PosInTile = 1;
								}
								else
								{
									model.PosInTile = 2;
								}
								model.Position.Set(model.Position.x + Positions[i].x, model.Position.y + Positions[i].y, model.Position.z);
								// The model is marked started and NotifyChange is called only
								// after its controller has been created.
								Controller.Instantiate<CharactersController>(characterObject, model, levelController.transform);
								model.Start = true;
								model.NotifyChange();
								// Only the last spawned unit is kept, for ProDefense below; with a
								// count of zero it stays null.
								lastCharecter = model;
							}

							// When online and not playing the AI, the deploy is sent; otherwise,
							// if the extreme mode is on, the enemy controller reacts to the last
							// unit.
							if ((PomeloScript.Instance != null) && (!PomeloScript.Instance.IsAIActive))
							{
								OpponentAction opponentAction = new OpponentAction();
								opponentAction.characterName = tempCard.Card.Model.CardName;
								opponentAction.tileNum = hoverTarget.TileNum;
								opponentAction.tileRowNum = hoverTarget.RowNum;
								PomeloScript.Instance.SendDeployMessage(opponentAction);
							}
							else if (PomeloScript.Instance != null && PomeloScript.Instance.isExtremeActive)
							{
								CharactersObjects.Instance.enemyController.ProDefense(lastCharecter);
							}

							// Analytics receives the card name and level before the CardPlace
							// event; animator mode 4 follows every placement.
							CardAnalytics.FsmVariables.FindFsmString("CardName").Value = tempCard.Card.Model.CardName.ToString();
							CardAnalytics.FsmVariables.FindFsmInt("CardLevel").Value = tempCard.Card.Model.Level;
							CardAnalytics.SendEvent("CardPlace");
							levelCardController.animator.SetInteger("mode", 4);

							Message.Send(new LevelCardDragMessage() {levelCardModel = levelcardMod, tile = TilesObjects.Instance.GetTile(hoverTarget.RowNum, hoverTarget.TileNum) });
						}
						else
						{
							// A friendly building on the spot cancels the drop: nothing is spawned
							// and no messages are sent.
							tempCard = null;
							target = null;
							hoverTarget = null;
						}
					}
					else if (spellModel != null)
					{
						// A spell may land on any of the 30 tiles; no tile-5 limit applies.
						spellModel.Position = hoverTarget.Position;
						spellModel.Tile = TilesObjects.Instance.GetTile(hoverTarget.RowNum, hoverTarget.TileNum);
						spellModel.Start = true;
						spellModel.NotifyChange();

						if ((PomeloScript.Instance != null) && (!PomeloScript.Instance.IsAIActive))
						{
							OpponentAction opponentAction = new OpponentAction();
							opponentAction.characterName = spellModel.Card.Model.CardName;
							opponentAction.tileNum = hoverTarget.TileNum;
							opponentAction.tileRowNum = hoverTarget.RowNum;
							PomeloScript.Instance.SendDeployMessage(opponentAction);
						}

						CardAnalytics.FsmVariables.FindFsmString("CardName").Value = spellModel.Card.Model.CardName.ToString();
						CardAnalytics.FsmVariables.FindFsmInt("CardLevel").Value = spellModel.Card.Model.Level;
						CardAnalytics.SendEvent("CardPlace");
						levelCardController.animator.SetInteger("mode", 4);

						Message.Send(new LevelCardDragMessage() {levelCardModel = levelcardMod, tile = TilesObjects.Instance.GetTile(hoverTarget.RowNum, hoverTarget.TileNum) });
					}
				}
				else if (target)
				{
					levelCardController.animator.SetInteger("mode", 1);
					changeColorFriendTiles(false);
					if (spellModel != null)
						spellModel.Delete();
				}
				changeColorAllTiles(false);

				target = null;
				hoverTarget = null;
				tempCard = null;
				spellModel = null;
			}
			if (isMouseDrag)
			{
				if (target)
				{
					levelCardController.animator.SetInteger("mode", 3);
					if (tempCard != null)
					{
						var mousePoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
						Vector3 mousePos = new Vector3(mousePoint.x, mousePoint.y, Camera.main.transform.position.z + 1);
						if (tempCard.Card.Model.CardName != CardName.miner && hoverTarget!= null &&  hoverTarget.TileNum > 5)
						{
							GameObject currTile = TilesObjects.Instance.GetTile(hoverTarget.RowNum, 5);
							mousePos = CharactersController.getPositionOnTile(currTile);
						}
						DragedCard.transform.position = mousePos;
					}
					else if (spellModel != null)
					{
						var mousePoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
						spellModel.Position = new Vector3(mousePoint.x, mousePoint.y, Camera.main.transform.position.z + 1);
						spellModel.NotifyChange();
					}
				}

				// The friend-tile painter never touches tiles 6-10, so a tint left on the previous
				// enemy-half tile is reset here; clearing the flags forces the next painter call
				// to repaint.
				if (hoverTarget != null && hoverTarget.TileNum > 5)
				{
					var tsprite = hoverTarget.Sprite;
					defaultColor.a = tsprite.color.a;
					tsprite.color = defaultColor;
					FriendActColor = false;
					FriendDefColor = false;
					AllActColor = false;
					AllDefColor = false;
				}

				// Each frame with a hovered tile, the tile set is painted, then the hovered tile,
				// and the flags are cleared, so the next frame repaints the set and wipes the old
				// highlight.
				hoverTarget = GetPointedTile();
				if (hoverTarget != null)
				{
					if (tempCard != null) {

						if (tempCard.Card.Model.CardName == CardName.miner)
						{
							changeColorAllTiles(true);
						}
						else
						{
							changeColorFriendTiles(true);
						}

						buildingOnPosition = null;
						var tileNum = hoverTarget.TileNum;
						var rowNum = hoverTarget.RowNum;
						if (tempCard.Card.Model.Type == CardType.Building)
						{
							// On the enemy half the drop lands on tile 5, so that tile is checked.
							buildingOnPosition = CharactersList.GetList()
								.Where(t => t.CharacterType == CharacterType.FRIEND
								       && t.Card.Model.Type == CardType.Building
								       && t.CurrentTileRow == rowNum
								       && t.CurrentTile == Math.Min(tileNum, 5)
								       && t.isActive).FirstOrDefault();
						}
						// Green when the tile is on the player's half (any tile for a miner) and
						// holds no friendly building; red otherwise.
						if ((tileNum < 6 || tempCard.Card.Model.CardName == CardName.miner) && buildingOnPosition == null)
						{
							var tsprite = hoverTarget.Sprite;
							hoverColor.a = tsprite.color.a;
							tsprite.color = hoverColor;
							FriendActColor = false;
							FriendDefColor = false;
							AllActColor = false;
							AllDefColor = false;
						}
						else
						{
							var tsprite = hoverTarget.Sprite;
							unallowableColor.a = tsprite.color.a;
							tsprite.color = unallowableColor;
							FriendActColor = false;
							FriendDefColor = false;
							AllActColor = false;
							AllDefColor = false;
						}
					}
					else if (spellModel != null)
					{
						// The spell preview shrinks by 0.91 per row: with a base scale of 1 it is
						// 1 on row 1, 0.91 on row 2 and about 0.83 on row 3, while z keeps its
						// current value.
						float x = SpellScale.x * Mathf.Pow(0.91f, (hoverTarget.RowNum - 1));
						float y = SpellScale.y * Mathf.Pow(0.91f, (hoverTarget.RowNum - 1));
						spellController.transform.localScale = new Vector3(x, y, spellController.transform.localScale.z);
						spellController.transform.position = hoverTarget.Position;
						changeColorAllTiles(true);
					}
				}
				else
				{
					// With no tile under the pointer, the player's half is tinted active, after
					// all tiles for a miner.
					if (tempCard!= null && tempCard.Card.Model.CardName == CardName.miner)
					{
						changeColorAllTiles(true);
					}
					changeColorFriendTiles(true);
				}
			}
		}
	}

	/// <summary>
	/// Reuses the last hit while the pointer is still inside its bounds; otherwise it picks a row
	/// by Y band, trying rows 1 to 3 in order, then the first tile in that row whose X range holds
	/// the pointer. On a miss it returns null and leaves the cache unchanged.
	/// </summary>
	private HoverTarget GetPointedTile()
	{
		var touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Tuple<Bounds, HoverTarget> result = null;

		if (lastbound.Contains(touchPos)) return pointedTarget;

		if (tile1MinY <= touchPos.y && touchPos.y <= tile1MaxY)
			result = this.row1Tiles.FirstOrDefault(b => b.Item1.min.x <= touchPos.x && touchPos.x <= b.Item1.max.x);
		else if (tile2MinY <= touchPos.y && touchPos.y <= tile2MaxY)
			result = this.row2Tiles.FirstOrDefault(b => b.Item1.min.x <= touchPos.x && touchPos.x <= b.Item1.max.x);
		else if (tile3MinY <= touchPos.y && touchPos.y <= tile3MaxY)
			result = this.row3Tiles.FirstOrDefault(b => b.Item1.min.x <= touchPos.x && touchPos.x <= b.Item1.max.x);

		if (result != null) 
		{
			pointedTarget = result.Item2;
			lastbound = result.Item1;
			return result.Item2;
		}
		return null;
	}

	/// <summary>
	/// An inactive card returns early with target already set and no drag started, so the next
	/// release takes the off-board branch.
	/// </summary>
	public void GetPointedCard(GameObject card)
	{
		GameObject Target = card;
		target = Target;

		if (Target)
		{
			levelCardController = Target.GetComponent<LevelCardController>();
		}

		if (levelCardController != null)
		{
			if (!levelCardController.getModel().active)
				return;
		}

		if (levelController == null)
			levelController = GameObject.Find("LevelController");

		isMouseDrag = true;

		LevelCardModel modelCard = levelCardController.getModel();

		GameObject currCharObj = null;
		// A failed prefab lookup is only logged, which leaves currCharObj null.
		try
		{
			currCharObj = CharactersObjects.Instance.GetCharacter(modelCard.Card.Model.CardName);
		}
		catch(System.Exception exc)
		{
			Debug.LogError("Line 477: " +exc.Message);
		}

		// Buildings and characters go into tempCard with their idle sprite on the drag sprite;
		// spells get a model and a live controller that serves as the preview.
		if (modelCard.Card.Model.Type == CardType.Building || modelCard.Card.Model.Type == CardType.Character)
		{
			tempCard = modelCard;
			Sprite sprite = null;
			if (charactersIdleSprite.TryGetValue(tempCard.Card.Model.CardName, out sprite) && sprite != null)
			{
				CardSprite.sprite = sprite;
			}
			else
			{
				var cardName = tempCard.Card.Model.CardName;
				// Example: the miner loads Sprites/Cards/Idle/spr_miner. The name is held in a
				// local, so the cache key stays this card's even if another drag starts before the
				// load ends.
				LoadResAsync<Sprite>("Sprites/Cards/Idle/spr_" + cardName, (spr) =>
				   {
						charactersIdleSprite[cardName] = spr;
						CardSprite.sprite = spr;
				   });
			}

			changeColorFriendTiles(true);
			
		}
		else if (modelCard.Card.Model.Type == CardType.Spell)
		{
			spellModel = new CharacterModel();
			try
			{
				spellModel.Card = new ModelRef<CardModel>(modelCard.Card.Model.Clone());
				spellController = Controller.Instantiate<SpellController>(currCharObj, spellModel, levelController.transform);
			}
			catch (System.Exception exc)
			{
				Debug.LogError("Line 503: " + exc.Message);
			}

			// Base scale for the per-row scaling in Update.
			SpellScale = spellController.transform.localScale;
		}

		levelCardController.animator.SetInteger("mode", 3);
	}

	/// <summary>
	/// Loads a resource in the background and hands the asset to the callback once the request
	/// completes; a missing asset reaches the callback as null.
	/// </summary>
	void LoadResAsync<TRes>(string path, System.Action<TRes> callback) where TRes : UnityEngine.Object
	{
		StartCoroutine(this.DoLoadResAsync(path, callback));
	}

	IEnumerator DoLoadResAsync<TRes>(string path, System.Action<TRes> callback) where TRes : UnityEngine.Object
	{
		ResourceRequest res = Resources.LoadAsync<TRes>(path);
		yield return res;
		callback((TRes)res.asset);
	}

	/// <summary>
	/// Tints tiles 1-5 active or back to default, but only when the flags do not already record
	/// that state; each tile keeps its own alpha.
	/// </summary>
	private void changeColorFriendTiles(bool active = false)
	{
		if (active)
		{
			if (FriendActColor == false)
			{
				FriendActColor = true;
				FriendDefColor = false;
				AllActColor = false;
				AllDefColor = false;
				foreach (SpriteRenderer tsprite in FriendTiles)
				{
					activeColor.a = tsprite.color.a;
					tsprite.color = activeColor;
				}
			}
		}
		else
		{
			if (FriendDefColor == false)
			{
				FriendActColor = false;
				FriendDefColor = true;
				AllActColor = false;
				AllDefColor = false;
				foreach (SpriteRenderer tsprite in FriendTiles)
				{
					defaultColor.a = tsprite.color.a;
					tsprite.color = defaultColor;
				}
			}
		}
	}

	/// <summary>
	/// Does the same for all 30 tiles; both painters share the four flags, so a call to one makes
	/// the other repaint on its next call.
	/// </summary>
	private void changeColorAllTiles(bool active = false)
	{
		if (active)
		{
			if (AllActColor == false)
			{
				FriendActColor = false;
				FriendDefColor = false;
				AllActColor = true;
				AllDefColor = false;
				foreach (SpriteRenderer tsprite in AllTiles)
				{
					activeColor.a = tsprite.color.a;
					tsprite.color = activeColor;
				}
			}
		}
		else
		{
			if (AllDefColor == false)
			{
				FriendActColor = false;
				FriendDefColor = false;
				AllActColor = false;
				AllDefColor = true;
				foreach (SpriteRenderer tsprite in AllTiles)
				{
					defaultColor.a = tsprite.color.a;
					tsprite.color = defaultColor;
				}
			}
		}
	}
}
