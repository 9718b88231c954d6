/*
 * Animates a container of menu buttons and reports presses. show sorts the container's children by
 * name, fills level, achievement and stats buttons from saved data, records each child's position
 * and parks it at z 80. FixedUpdate then slides one child at a time into place. A tap raycasts
 * against those children, highlights the hit and raises onEventMenuBtnPressed with its sorted
 * index. For ordinary buttons it then schedules hide, which slides children back to z 80 one by
 * one and raises onEventMenuBtnAniHiddeEnded when done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MainMenuBtnAni : MonoBehaviour
{
	/// <summary>
	/// Index into _listChildren of the child currently animating, shared by the show and hide
	/// sequences.
	/// </summary>
	int _currentBtn;
	
	/// <summary>
	/// Target local positions; entry i belongs to _listChildren[i].
	/// </summary>
	Vector3[] _endPositions;
	List<GameObject> _listChildren;
	
	public bool isShowing;
	public bool isHidding;

	public event EventMenuBtn onEventMenuBtnPressed;
	public event EventMenuBtn onEventMenuBtnAniShowEnded;
	public event EventMenuBtn onEventMenuBtnAniHiddeEnded;
	public delegate void EventMenuBtn(GameObject btn, int index);
	
	/// <summary>
	/// Offset for a level button whose index is above the saved LEVEL; unlocked levels use zero,
	/// and a non-zero offset is also how taps and isLevelSelectBtnLocked recognise a locked level.
	/// </summary>
	Vector2[] _levelSelectTextureOffsets = new Vector2[] {
		new Vector2(0.666666f, -0.666666f),
		new Vector2(0.333333f, -0.666666f),
		new Vector2(0f, -0.666666f),
		new Vector2(0.666666f, -0.333333f),
		new Vector2(0.333333f, -0.333333f),
		new Vector2(0f, -0.333333f),
		new Vector2(0.666666f, 0f),
		new Vector2(0.333333f, 0f),
		new Vector2(0f, 0f),
	};
	
	/// <summary>
	/// Offset used for achievement i when it is complete.
	/// </summary>
	Vector2[] _achievementTextureOffsets = new Vector2[] {
		new Vector2(0, 0.75f),
		new Vector2(.25f, 0.75f),
		new Vector2(0, 0.5f),
		new Vector2(.25f, 0.5f),
		new Vector2(0, 0.25f),
		new Vector2(.25f, 0.25f),
		new Vector2(0, 0f),
		new Vector2(.25f, 0f),
		
		new Vector2(.5f, 0.75f),
		new Vector2(.75f, 0.75f),
		new Vector2(.5f, 0.5f),
		new Vector2(.75f, 0.5f)
	};
	
	/// <summary>
	/// Used for incomplete achievements as entry i / 4, so achievements 0-3, 4-7 and 8-11 each
	/// share one of these three offsets.
	/// </summary>
	Vector2[] _achievementTextureOffsetsOutside = new Vector2[] {
		new Vector2(.75f, 0f), new Vector2(.5f, 0f), new Vector2(.75f, 0.25f)
	};
	
	public void show(Transform btnContainer)
	{
		if(!btnContainer.gameObject.activeSelf)
			btnContainer.gameObject.SetActive(true);
		isShowing = true;
		_currentBtn = 0;
		_endPositions = new Vector3[btnContainer.GetChildCount()];
		// Sorting by name fixes the index reported for each button, so name order defines the
		// indices MainMenu switches on.
		_listChildren = btnContainer.gameObject.enumChilds().ToList<GameObject>();
		_listChildren.Sort(delegate(GameObject x, GameObject y) 
		{
    		return x.name.CompareTo(y.name);
		});
		for(int i = 0; i < _listChildren.Count; i++)
		{
			Transform child = _listChildren[i].transform;
			
			//if we are in level select, setup buttons
			if(btnContainer.name.Equals("BtnsLevelSelect") 
				&& child.renderer != null && child.renderer.material.name.IndexOf("levelselect") > -1)
			{
				// With saved LEVEL 2, buttons 0 to 2 get offset zero and button 3 onward their
				// locked offset.
				child.renderer.material.SetTextureOffset("_MainTex", i > UserPrefs.getInt(UserPrefs.Field.LEVEL) ? _levelSelectTextureOffsets[i] : Vector2.zero);
				if(i < 8)
				{
					child.GetChild(0).GetComponent<TextMesh>().text = Data.instance.highscore.getScore(i) + "";
				}
			}

			//set achievements on buttons
			if(btnContainer.name.Equals("BtnsAchievements"))
			{
				if(i < 12)
				{
					
					child.renderer.material.SetTextureOffset("_MainTex", Data.instance.achievements.checkComplete((Achievements.All)i) ? _achievementTextureOffsets[i] : _achievementTextureOffsetsOutside[i / 4]);
				}
				
				if(child.name.IndexOf("GameCenterUI") != -1 && !SocialWrapper.isAuthenticate)
				{
					// When not signed in, the social button is moved far off screen rather than
					// deactivated.
					child.position = Vector3.left * 10000;
				}
			}
			
			//set stats text
			if(btnContainer.name.Equals("BtnsStats"))
			{
				switch(i)
				{
					case 0:
						child.Find("text_score").GetComponent<TextMesh>().text = Data.instance.stats.getHits(Stats.Field.HEAD) + "";
						break;
					case 1:
						child.Find("text_score").GetComponent<TextMesh>().text = Data.instance.stats.getHits(Stats.Field.BODY) + "";
						break;
					case 2:
						child.Find("text_score").GetComponent<TextMesh>().text = (Data.instance.stats.getHits(Stats.Field.ARM_LEFT) + Data.instance.stats.getHits(Stats.Field.ARM_RIGHT)) + "";
						break;
					case 3:
						child.Find("text_score").GetComponent<TextMesh>().text = (Data.instance.stats.getHits(Stats.Field.LEG_LEFT) + Data.instance.stats.getHits(Stats.Field.LEG_RIGHT)) + "";
						break;
					case 4:
						child.Find("text_score").GetComponent<TextMesh>().text = Data.instance.stats.getHits(Stats.Field.SKULL) + "";
						break;
				}
			}
			
			_endPositions[i] = child.localPosition;
			// Forcing z to 0 makes every show end with the buttons at z 0, whatever z they were
			// left at.
			_endPositions[i].z = 0;
			child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y, 80f);
			// Only the first child starts active; each following one is activated when the one
			// before it settles.
			child.gameObject.SetActive(i == 0);
		}
	}
	
	void hide()
	{
		isHidding = true;
		_currentBtn = 0;
		for(int i = 0; i < _endPositions.Length; i++)
		{
			// Hide keeps each button's x and y and only sends z back to 80.
			_endPositions[i].z = 80f;
		}
	}
	
	void FixedUpdate()
	{
		if(isShowing)
		{
			Transform child = _listChildren[_currentBtn].transform;
			// A factor of 0.5 halves the remaining distance each fixed step, so from z 80 it takes
			// 10 steps to come within 0.1.
			child.localPosition = Vector3.Lerp(child.localPosition, _endPositions[_currentBtn], 0.5f);
			if(Vector3.Distance(child.localPosition, _endPositions[_currentBtn]) < 0.1f)
			{
				child.localPosition = _endPositions[_currentBtn];
				_currentBtn++;
				if(_currentBtn >= _listChildren.Count)
				{
					isShowing = false;
					if(onEventMenuBtnAniShowEnded != null)
					{
						onEventMenuBtnAniShowEnded(this.gameObject, 0); //send gameobject btn container
					}
				}
				else
				{
					_listChildren[_currentBtn].SetActive(true);
				}
			}
		}
		
		// Hide walks the children in order and stops at the first inactive one, raising the hidden
		// event early; this finishes a container whose show was cut short by a tap.
		if(isHidding && _listChildren[_currentBtn].activeSelf)
		{
			Transform child = _listChildren[_currentBtn].transform;
			child.localPosition = Vector3.Lerp(child.localPosition, _endPositions[_currentBtn], 0.6f);
			if(Vector3.Distance(child.localPosition, _endPositions[_currentBtn]) < 0.1f)
			{
				// Buttons with child objects get their highlight reset before they are
				// deactivated.
				if(_listChildren[_currentBtn].transform.GetChildCount() != 0)
				{
					colorClickedLink(_listChildren[_currentBtn], false);
				}
				_listChildren[_currentBtn].SetActive(false);
				_currentBtn++;
				if(_currentBtn >= _listChildren.Count)
				{
					isHidding = false;
					if(onEventMenuBtnAniHiddeEnded != null)
					{
						onEventMenuBtnAniHiddeEnded(this.gameObject, 0); //send gameobject btn container
					}
				}
			}
		}
		else if(isHidding && !_listChildren[_currentBtn].activeSelf)
		{
			isHidding = false;
			if(onEventMenuBtnAniHiddeEnded != null)
			{
				onEventMenuBtnAniHiddeEnded(this.gameObject, 0); //send gameobject btn container
			}
		}
	}
	
	void Update()
	{
		// Taps are ignored while the container is hiding.
		if(!isHidding && TouchInput.touchCount == 1)
		{
			if(TouchInput.GetTouch(0).phase == TouchPhase.Began)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit))
				{
					for(int i = 0; i < _listChildren.Count; i++)
					{
						if(hit.collider.gameObject == _listChildren[i])
						{
							if(hit.collider.gameObject.renderer)
							{
								//disable level select if scene is not unlocked
								if(hit.collider.gameObject.renderer.material.name.IndexOf("levelselect") > -1
									&& hit.collider.gameObject.renderer.material.GetTextureOffset("_MainTex") != Vector2.zero)
								{
									// Locked level taps raise no event and do not hide the
									// container.
									return;
								}
							}
							if(onEventMenuBtnPressed != null)
							{
								colorClickedLink(hit.collider.gameObject, true);
								onEventMenuBtnPressed(hit.collider.gameObject, i);
								// A tap during show ends it at once, leaving later children
								// inactive; the hide that follows then stops at the first inactive
								// child.
								if(isShowing)
								{
									//quick skip current show animation because we pressed a btn
									isShowing = false;
									if(onEventMenuBtnAniShowEnded != null)
									{
										onEventMenuBtnAniShowEnded(this.gameObject, 0); //send gameobject btn container
									}
								}
							}
							// Switch toggles, locked levels and social buttons keep the container
							// up; any other button hides it after 0.1 s, leaving the highlight
							// visible briefly.
							if(hit.collider.name.IndexOf("switch") == -1 && !isLevelSelectBtnLocked(hit.collider.gameObject) && hit.collider.name.IndexOf("GameCenterUI") == -1)
							{
								//fake ani
								Invoke("hide", 0.1f);
							}
							break;
						}
					}
				}
			}
		}
	}
	
	public bool isLevelSelectBtnLocked(GameObject g)
	{
		// A button counts as locked when its material is a level select one and its texture offset
		// is non-zero.
		return g.renderer != null && g.renderer.material.name.IndexOf("levelselect") > -1 && g.renderer.material.GetTextureOffset("_MainTex") != Vector2.zero;
	}
	
	void colorClickedLink(GameObject btn, bool hilight)
	{
		Transform child = (btn.transform.GetChildCount() > 0) ? btn.transform.GetChild(0) : btn.transform;
		// The highlight is a red made from 0 to 255 values divided by 256.
		Color col = hilight ? new Color((248f/256f), (45/256f), (48/256f)) : Color.white;
		// Objects named with "Plane" use _MainColor and reset to black; others use _Color, with
		// switches and social buttons kept white even when highlighted.
		if(btn.name.IndexOf("Plane") != -1)
		{
			child = btn.transform;
			if(!hilight)
			{
				col = Color.black;
			}
			child.renderer.material.SetColor("_MainColor", col);
		}
		else
		{
			if(btn.name.IndexOf("_switch") != -1 || btn.name.IndexOf("GameCenterUI") != -1)
			{
				col = Color.white;
			}
			child.renderer.material.SetColor("_Color", col);
		}
	}
}
