/*
 * A scroll list on a ScrollRect that lays out ScrollElement children in a column grid, or in
 * virtual mode reuses a fixed pool of elements across virtual_count rows. Init must run first: it
 * caches scrollTransform, installs the default row-height callback, computes the screen scale and
 * clears. In auto mode the ScrollRect moves by itself. In manual mode Update writes
 * normalizedPosition from current_value, which is fed by drag and wheel inertia, attraction
 * targets, edge springback and row snapping. ScrollChange maps a position to visible virtual rows
 * and rebinds pool elements through get_vdata_action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollComponent : BaseComponent
{
	public ScrollRect scroll;

	[HideInInspector]
	public RectTransform scrollTransform;

	public RectTransform contentRect;
	public RectTransform down_shadow;
	public RectTransform down2_shadow;
	public ChameleonFader chameleon;
	/// <summary>
	/// Kept as a float and set by UpdatecontentSize or SetVirtualRowsCount; ScrollToRow and
	/// snapping divide by it minus one.
	/// </summary>
	public float rows_count = 0f;

	/// <summary>
	/// Stores left, top, right and bottom insets from SetIndent; top_indent is added to the top
	/// before applying.
	/// </summary>
	private Vector4 base_indent;
	public float top_max_indent;
	/// <summary>
	/// Moves with drag and wheel between 0 and top_max_indent through UpdateIndent.
	/// </summary>
	public float top_indent;

	private int columns_count = 3;
	public float row_height = 300;
	public float columns_span = 10;
	public float rows_span = 10;
	public float additional_space = 0;
	public bool is_snap_to_rows;

	public delegate float GetVirtualHieghtDelegate(int _v_idx);
	bool is_scroll_last_to_top = false;
	public float content_height = 0f;
	float scroll_height = 1f;
	/// <summary>
	/// Scrollable distance, content minus viewport; it can be negative in auto mode when the
	/// content is shorter than the viewport.
	/// </summary>
	public float mov_height = 0f;
	/// <summary>
	/// Target normalized position for manual mode; -1 means no target.
	/// </summary>
	public float attraction_value = -1f;
	public bool is_use_attraction_row_k = false;

	public Action<ScrollElement> get_vdata_action;
	public GetVirtualHieghtDelegate get_vhieght_action;
	/// <summary>
	/// -1 means grid mode; any value above -1 makes UpdatecontentSize return early and switches
	/// ScrollChange to pool recycling.
	/// </summary>
	public int virtual_count = -1;
	/// <summary>
	/// Top offset of each virtual row, as running sums of row height plus rows_span.
	/// </summary>
	public float[] virt_heights;
	public bool need_update_virtual_content = false;
	public int actual_first_idx = -1,actual_last_idx = -1;

	public List<ScrollElement> elements = new List<ScrollElement>();
	public ScrollElement selected;
	float shk = 1f;
	bool is_auto_mode = true;
	Momentum inertia = new Momentum();
	/// <summary>
	/// Manual-mode normalized vertical position, 1 at the top and 0 at the bottom; it can overshoot
	/// while dragging until Update springs it back.
	/// </summary>
	float current_value = 0f;
	bool is_dragging = false;
	public bool allow_indent_update = true;


	public Action<ScrollElement> select_action;
	public Action<ScrollElement,PointerEventData> point_down_action;
	public Action<float> change_value_action;

	public Action async_load_act;

	public void Init(int _columns = -1){
		
		scrollTransform = scroll.GetComponent<RectTransform>();

		get_vhieght_action = (_v_idx)=>{ return row_height;};
		// Converts screen pixels to a 1080-tall reference; on a 720-high screen shk is 1.5, so a
		// 10 px drag counts as 15.
		shk = 1080f/(float)Screen.height;
		SetColumnCount((_columns<0)?columns_count:_columns);
		inertia.SetCount(4);
		Clear();
	}

	/// <summary>
	/// Destroys every element GameObject. Without a position reset, the scroll offset and inertia
	/// survive the clear.
	/// </summary>
	public void Clear(bool is_reset_position = true){
		selected = null;
		for(int i = 0;i < elements.Count;++i){
			Destroy(elements[i].gameObject);
		}
		elements.Clear();
		contentRect.sizeDelta = Vector2.zero;
		content_height = 0f;
		if(is_reset_position){
			scroll.velocity = Vector2.zero;
			scroll.normalizedPosition = new Vector2(0,1f);
			contentRect.anchoredPosition = Vector2.zero;
			inertia.Reset();
			current_value = 1f;
		}
	}
	
	public void SetModeAuto(bool is_auto){

		// Auto mode restores elastic movement and built-in inertia. Manual mode turns both off
		// because Update sets the position itself every frame.
		if(is_auto_mode != is_auto){
			is_auto_mode = is_auto;

			if(is_auto){
				scroll.movementType = ScrollRect.MovementType.Elastic;
				scroll.inertia = true;
			} else {
				scroll.movementType = ScrollRect.MovementType.Unrestricted;
				scroll.inertia = false;
			}
			
		}
	}

	/// <summary>
	/// With no list, every element is parked at y 55555 and unbound; with a list, only bound
	/// elements whose index is not in it are parked.
	/// </summary>
	public void UpdatePositionsOf(List<int> virt_indexes_list = null){
		for(int i = 0;i < elements.Count;++i){
			if(virt_indexes_list == null || (elements[i].virtual_idx > -1 && !virt_indexes_list.Contains(elements[i].virtual_idx))){
				elements[i].rtransform.anchoredPosition = new Vector2(0f,55555f);
				elements[i].virtual_idx = -1;
			}
		}
	}	

	/// <summary>
	/// With 3 rows of 300 and rows_span 10, the offsets are 0, 310 and 620, and the content height
	/// is 930.
	/// </summary>
	public void UpdateVirtualContent(){
		if(virt_heights == null || virt_heights.Length != virtual_count){
			virt_heights = new float[virtual_count];
		}
		float _height = 0f;
		for(int i = 0;i < virtual_count;++i){
			float curr_row_h = get_vhieght_action(i) + rows_span;
			virt_heights[i] = _height;
			_height += curr_row_h;
		}
		SetContentHeight(_height);
		ScrollChange(scroll.normalizedPosition);
	}

	/// <summary>
	/// Clearing the cached range forces the next ScrollChange to rebind even if the visible rows
	/// stay the same; heights are rebuilt only on a count change or force_update.
	/// </summary>
	public void SetVirtualRowsCount(int vobj_count,bool force_update = false){
		actual_first_idx = -1;
		actual_last_idx = -1;
		rows_count = vobj_count;
		if(virtual_count != vobj_count || force_update){
			virtual_count = vobj_count;
			UpdateVirtualContent();
		} else {
			ScrollChange(scroll.normalizedPosition);
		}
	} 

	public void SetScrollToTop(bool _is_top_enabled){
		if(is_scroll_last_to_top != _is_top_enabled){
			is_scroll_last_to_top = _is_top_enabled;
		}
	}

	public void SetColumnCount(int _cnt){
		columns_count = _cnt;
	}
	public void SetIndent(Vector4 _ltrb){
		base_indent = _ltrb;
		MakeCombinedIndent();
	}

	public void MakeCombinedIndent(){
		Vector4 target_indent = base_indent + new Vector4(0,top_indent,0,0);
		// With insets (10,20,10,40) and top_indent 0, the position is (10,10) and the size delta
		// is (-20,-60).
		scrollTransform.anchoredPosition =  new Vector2(target_indent.x,(target_indent.w - target_indent.y)*0.5f);
		scrollTransform.sizeDelta = new Vector2(-target_indent.x-target_indent.z,-target_indent.y-target_indent.w) ;

	}

	/// <summary>
	/// Shows each shadow at a positive height and hides it otherwise. Only down_shadow is
	/// null-checked, so down2_shadow and chameleon must be assigned whenever it is.
	/// </summary>
	public void SetShadow(float _height,float _down = 0){
		if(down_shadow != null){
			if(_down > 0){
				down2_shadow.gameObject.SetActive(true);
				down2_shadow.sizeDelta = new Vector2(0,_down) ;
			} else {
				down2_shadow.gameObject.SetActive(false);
			}
			if(_height > 0){
				down_shadow.gameObject.SetActive(true);
				down_shadow.sizeDelta = new Vector2(0,_height) ;
			} else {
				down_shadow.gameObject.SetActive(false);
			}
			chameleon.UpdateUV();
		}
	}
	
	/// <summary>
	/// Re-anchors the shadows to the viewport edges; unlike SetShadow, it never hides a shadow for
	/// non-positive sizes.
	/// </summary>
	public void SetCeilShadow(float _height,float _down){
		if(down_shadow != null){
			if(_down > 0){
				down2_shadow.gameObject.SetActive(true);
				down2_shadow.anchorMin = new Vector2(0,1);
				down2_shadow.anchorMax = new Vector2(1,1);
				down2_shadow.pivot = new Vector2(0.5f,1);
				down2_shadow.sizeDelta = new Vector2(0,_down) ;
			}
			if(_height > 0){
				down_shadow.gameObject.SetActive(true);
				
				down_shadow.anchorMin = new Vector2(0,0);
				down_shadow.anchorMax = new Vector2(1,0);
				down_shadow.pivot = new Vector2(0.5f,1);
				down_shadow.anchoredPosition = Vector2.zero;
				down_shadow.sizeDelta = new Vector2(0,_height) ;
			}
			chameleon.UpdateUV();
		}
	}

	/// <summary>
	/// Adding an element already in the list does nothing. New elements get width -columns_span as
	/// a gap, height row_height when unified, a top pivot and contentRect as parent.
	/// </summary>
	public void AddElement(ScrollElement _element, int _indx = -1){
		bool is_fou = false;
		for(int i = 0;i < elements.Count;++i){
			if(elements[i] == _element){
				is_fou = true;
				break;
			}
		} if(!is_fou){
			float hh = (_element.is_unify_size)?row_height:_element.rtransform.sizeDelta.y;
			_element.SetSize(new Vector2(-columns_span,hh));
			_element.rtransform.pivot = new Vector2(0.5f,1f);
			_element.rtransform.SetParent(contentRect,false);

			_element.button.onClick.AddListener(()=>{ SelectElement(_element); });
			_element.onPointerDown = PointDownElement;
			
			if(_indx < 0){
				elements.Add(_element);
			} else {
				elements.Insert(_indx,_element);
			}
			_element.owner = this;
			// This is a no-op in virtual mode, where ScrollChange does the positioning.
			UpdatecontentSize();
		}
	}
	public void SelectElement(ScrollElement _element){
		selected = _element;
		UpdatecontentSize();
		if(select_action != null){
			select_action(selected);
		}
	}
	public void MoveElement(ScrollElement _element,int _indx){
		if(elements.Contains(_element)){
			elements.Remove(_element);
			elements.Insert(_indx,_element);
			UpdatecontentSize();
		} else {
			AddElement(_element,_indx);
		}
	}
	/// <summary>
	/// Only removes the element from the list; the caller still owns its GameObject and parent.
	/// </summary>
	public void RemoveElement(ScrollElement _element){
		if(elements.Contains(_element)){
			elements.Remove(_element);
			UpdatecontentSize();
		}
	}


	public void UpdatecontentSize(){
		if(virtual_count > -1){
			return;
		}
		int cnt = 0;
		int row = 0;
		content_height = rows_span;
		float row_max_height = 0f;
		rows_count = 0;
		
		// Each element sits at the current height, with anchorMin at its column fraction and
		// anchorMax spanning unify_size_scaler columns.
		for(int i = 0;i < elements.Count;++i){
			elements[i].rtransform.anchoredPosition = new Vector2(0,-content_height);
			elements[i].rtransform.anchorMin = new Vector2(cnt/(float)columns_count,1f);
			elements[i].rtransform.anchorMax = new Vector2((cnt + elements[i].unify_size_scaler)/columns_count,1f);
			cnt ++;
			if(row_max_height < elements[i].current_size.y){
				row_max_height = elements[i].current_size.y;
			}
			bool is_next_row = i == elements.Count - 1;
			bool is_last = is_next_row;
			// A negative row value wraps after columns_count elements; explicit row values start a
			// new row when the next element's row is larger.
			if(elements[i].row < 0){
				if(cnt == columns_count){
					is_next_row = true;
				}
			} else {
				if(!is_next_row && row < elements[i+1].row){
					is_next_row = true;
					row = elements[i+1].row;
				}
			}
			if(is_next_row){
				cnt = 0;
				content_height += row_max_height  + rows_span;
				// Padding lets the last row scroll up to the top: canvas height plus viewport size
				// delta, minus one row and two spans.
				if(is_last && is_scroll_last_to_top){
					float ph = MetaMenu.canvasRect.sizeDelta.y + scrollTransform.sizeDelta.y;
					content_height += ph - (row_max_height + rows_span*2);
				}
				row_max_height = 0f;
				rows_count += 1;
			}
		}
		content_height += rows_span;
		SetContentHeight(content_height);
	}

	/// <summary>
	/// In manual mode the content is forced to at least viewport plus 1, so a 500 content in an 800
	/// viewport becomes 801 and mov_height is 1.
	/// </summary>
	void SetContentHeight(float _height){
		content_height = _height + additional_space; 
		scroll_height = scrollTransform.rect.height;
		if(!is_auto_mode && content_height < scroll_height){
			content_height = scroll_height + 1f;
		}
		contentRect.sizeDelta = new Vector2(-columns_span,content_height);
		mov_height = content_height - scroll_height;
	}

	public void MoveToCeil(){
		current_value = 1f;
		scroll.StopMovement();
		scroll.normalizedPosition = new Vector2(0,1f);
	}
	/// <summary>
	/// Only sets a target, and only manual-mode Update consumes it, hence the log in auto mode.
	/// </summary>
	public void ScrollToCeil(){
		attraction_value = 1f;
		if(is_auto_mode){
			Debug.Log("Attraction don't work in scroller auto mode");
		}
	}
	public void MoveToBottom(){
		current_value = 0f;
		scroll.StopMovement();
		scroll.normalizedPosition = new Vector2(0,0f);
	}
	public void ScrollToBottom(){
		attraction_value = 0f;
		if(is_auto_mode){
			Debug.Log("Attraction don't work in scroller auto mode");
		}
	}

	/// <summary>
	/// With 10 rows, a 600 viewport and rows of 290 plus 10, row_side_count is 2, so row 4 targets
	/// 1 - 4/8 = 0.5, clamped to 0..1.
	/// </summary>
	public void ScrollToRow(int _r_idx){
		if(rows_count > 1){
			float row_side_count = 1f;
			if(!is_scroll_last_to_top){
				row_side_count = scrollTransform.rect.height/(row_height + rows_span);
			}
			attraction_value = Mathf.Clamp01(1f - (float)_r_idx/(float)(rows_count-row_side_count)) ;
			if(is_auto_mode){
				Debug.Log("Attraction don't work in scroller auto mode");
			}
		}
	}

	
	public void ScrollChange(Vector2 _val){
		int cnt = elements.Count;
			
		if( virtual_count > -1 && cnt > 0){
			
			// need_val is the pixel offset of the viewport top. The first row whose top reaches
			// it, minus one, starts the range; the first row whose top reaches the viewport
			// bottom, plus one, ends it.
			float need_val = (1f - _val.y)*mov_height;
			int first_idx = -1,last_idx = -1;
			// With offsets 0, 310, 620, 930, need_val 400 and a 500 viewport, row 2 gives first 1
			// and row 3 gives last 4, or virtual_count - 1 if that is smaller.
			for(int i = 0;i < virtual_count;++i){
				if(first_idx == -1 && need_val <= virt_heights[i]){
					first_idx = Mathf.Max(i - 1, 0);
				} else	if(last_idx == -1 && need_val +scroll_height <= virt_heights[i]){
					last_idx = Mathf.Min(i + 1,virtual_count - 1);
					break;
				}
			}
			if(first_idx == -1){
				first_idx = 0;
			}
			if(last_idx == -1){
				last_idx = virtual_count - 1;
			}

			if(first_idx != actual_first_idx || last_idx != actual_last_idx || need_update_virtual_content){
				actual_first_idx = first_idx;
				actual_last_idx = last_idx;

				for(int i = first_idx;i <= last_idx;++i){
					ScrollElement curr = null;
					for(int j = 0;j < cnt;++j){
						if(elements[j].virtual_idx == i){
							curr = elements[j];
							break;
						}
					}
					// Each bound element is moved to the front, so the tail holds one not used in
					// this pass; the pool must be at least as large as the visible range.
					if(curr == null){
						curr = elements[cnt - 1];
						curr.virtual_idx = i;
					}
					curr.rtransform.anchoredPosition = new Vector2(0,-virt_heights[i]);
					// Called for every visible row on each rebind, even ones already bound, so it
					// must be set in virtual mode.
					get_vdata_action(curr);

					elements.Remove(curr);
					elements.Insert(0,curr);
				}
			}
			
		}
		if(change_value_action != null){
			// Reports the pixel offset from the top, not the normalized value.
			change_value_action((1f - _val.y)*mov_height);
		}
	}

	public void OnBeginDrag(PointerEventData eventData){
		is_dragging = true;
		attraction_value = -1f;
	}

	public void OnDrag(PointerEventData eventData){
		if(is_dragging && content_height > 0f  && scroll.enabled){
			
			float px = -eventData.delta.y*shk;
			UpdateIndent(px);

			float val = px/((mov_height > 0f)?mov_height:content_height);
			float delta_val = px/scroll_height;
			// Outside 0..1, drag and inertia count at 40% for a rubber-band feel.
			if(current_value < 0f || current_value > 1f){
				val *= 0.4f;
				delta_val*= 0.4f;
			}
			current_value+=val; 
			inertia.Push(delta_val);
		}
	}
	public void OnEndDrag(PointerEventData eventData){
		is_dragging = false;
	}

	/// <summary>
	/// Negative moves shrink top_indent toward 0 and positive moves grow it toward top_max_indent,
	/// re-applying the insets each time.
	/// </summary>
	void UpdateIndent(float dy){
		if(allow_indent_update && top_max_indent > 0f){
			if(dy < 0f &&  top_indent > 0f){
				top_indent += dy;
				if(top_indent <= 0f){
					top_indent = 0f;
				}
			} else if(dy > 0f && top_indent < top_max_indent){
				top_indent += dy;
				if(top_indent  >= top_max_indent){
					top_indent  = top_max_indent ;
				}
			}
			MakeCombinedIndent();
		}
	}

	void Update()
	{
		float dt = Time.deltaTime;

		if(need_update_virtual_content){
			UpdateVirtualContent();
			need_update_virtual_content = false;
		}
		if(!is_auto_mode){
			if(!is_dragging){
				float px = MouseInput.clickInfo[0].curentMousePositionX/Screen.width;
				float py = MouseInput.clickInfo[0].curentMousePositionY/Screen.height;
				// The wheel is read only while the pointer is on screen and beyond 7% of the width
				// from the left.
				if(px > 0.07f && px < 1f && py > 0f && py < 1f){
					
					float vx = Input.GetAxis("Mouse ScrollWheel");
					if(vx != 0f){
						float val = CalculateMouseWheelRotation(vx);
						float nval = val/scroll_height;

						UpdateIndent(val);
						inertia.Push(nval);
					}
				}
				bool need_end_inert = false;
				if(attraction_value > -1f){
					// Attraction speed shaping: with max_speed 1, deltas above 0.6 are cut by 20%,
					// and small deltas get a floor near 0.04 so the target is reached.
					float delta = attraction_value - current_value;
					
					float iner_val = delta;
					float max_speed = 1f;
					if(is_use_attraction_row_k){
						max_speed = 1f/rows_count;
					}
					
					if(Mathf.Abs(iner_val) > 0.6f*max_speed){
						iner_val*= 0.8f;
					}
					
					float nn = 0.04f*max_speed - Mathf.Abs(iner_val);
					
					if(nn > 0){
						if(iner_val < 0){
							nn = - nn;
						}
						iner_val += nn*0.75f;
					}
					
					iner_val=  iner_val*max_speed*10*dt;
					
					// An overshooting step is clamped to the exact target, and the target is then
					// cleared.
					if(delta < 0 && iner_val < delta || delta >0 && iner_val > delta){
						iner_val = delta;
						attraction_value = -1f;
					}
					
					current_value+=iner_val;
					need_end_inert = true;
				}
				
				// Below 0, and likewise above 1, the overshoot shrinks by 16% per frame and
				// inertia by 36% per frame, unless an attraction ran this frame.
				if(!need_end_inert && current_value < 0){

					current_value = current_value*0.84f;
					if(inertia.is_moved){
						inertia.iner_val*= 0.64f;
					}
				}
				if(!need_end_inert && current_value > 1f){
					current_value = (current_value - 1f)*0.84f + 1f;
					
					if(inertia.is_moved){
						inertia.iner_val*= 0.64f;
					}
				}
				if(!need_end_inert && is_snap_to_rows && rows_count > 1){
					// With 5 rows and current 0.6, row is 2.4, the target is 0.5, and the position
					// moves -0.1*10*dt per frame until it lands on 0.5.
					float row = current_value*(rows_count - 1);
					float need_sub = Mathf.Round(row) - row;
					float need_current_value = Mathf.Round(row)/(rows_count - 1);
					if( Mathf.Abs(need_sub) < 0.001f){
						current_value = need_current_value;
					} else{
						current_value+=need_sub/(rows_count - 1)*10*dt;
						
						if(need_sub > 0 && current_value > need_current_value){
							current_value = need_current_value;
						} if(need_sub < 0 && current_value < need_current_value){
							current_value = need_current_value;
						}
					}
					if(inertia.is_moved){
						inertia.iner_val*= 0.7f;
					}
				}
				
				if(inertia.is_moved){
					
					// Inertia is stored in viewport fractions and converted to normalized units by
					// scroll_height over the scrollable distance.
					float need_val = inertia.GetInertiaWithDecay()*scroll_height/((mov_height > 0f)?mov_height:content_height);
					current_value += need_val;
				}
			}
			// Written every manual-mode frame, including during drags, because OnDrag only changes
			// current_value.
			scroll.normalizedPosition = new Vector2(0,current_value);
		}
		// Runs every frame in both modes.
		UpdateAsyncBuilding();
	}

	public void UpdateAsyncBuilding(){
		if(async_load_act != null){
			async_load_act();
		}
	}
	public void PointDownElement(ScrollElement _element,PointerEventData eventData){
		if(point_down_action != null){
			point_down_action(_element,eventData);
		}
	}

	/// <summary>
	/// Only the sign matters: each wheel step is ±20 px, and callers skip zero.
	/// </summary>
	public static float CalculateMouseWheelRotation(float wheel_val){

		return 20*((wheel_val > 0)?1f:-1f);
	}

}
