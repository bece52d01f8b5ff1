using UnityEngine;
using System.Collections.Generic;

/*
 * UI component represents active skill statuses on UI.
 */
public class BattleStatusesComponent : MonoBehaviour
{
	/// <summary>
	/// Statuses stored as a skill ids
	/// </summary>
	private List<int> currentStatuses = new List<int>();

	/// <summary>
	/// Picture components according to current statuses
	/// </summary>
	private List<SkillPictureComponent> statusPictures = new List<SkillPictureComponent>();
	/// <summary>
	/// Status picture scale, also used for spacing. Slot x is 80 + (468 * scale + 40) * index; at
	/// 0.2 that gives 80, 213.6, 347.2.
	/// </summary>
	private float scale = 0.2f;

	/// <summary>
	/// Add status if it doesn't exist and show it.
	/// </summary>
	/// <param name="skillId">Status skill id</param>
	public void AddStatus(int skillId) {
		// Duplicate ids are ignored, so each skill id appears at most once.
		if(!currentStatuses.Contains(skillId)) {
			GameObject pictureObject = Instantiate(Resources.Load("Prefabs/Components/SkillPictureComponent")) as GameObject;
			pictureObject.transform.SetParent(transform);
			((RectTransform)pictureObject.transform).anchoredPosition = new Vector2(80f + ((468f * scale) + 40f) * currentStatuses.Count, 0f);
			pictureObject.transform.localScale = new Vector3(0f, 0f, 0f);

			Timer.Add(0.3f, (float animationTime) => {
				float smoothAnimationTime = Mathf.SmoothStep(0f, scale, animationTime);
				pictureObject.transform.localScale = new Vector3(smoothAnimationTime, smoothAnimationTime, smoothAnimationTime);
			});

			SkillPictureComponent pictureComponent = pictureObject.GetComponent<SkillPictureComponent>();
			pictureComponent.skillId = skillId;
			pictureComponent.InitSkill();

			statusPictures.Add(pictureComponent);
			// Both lists grow together so the same index refers to the same status; DeleteStatus
			// relies on this.
			currentStatuses.Add(skillId);
		}
	}

	/// <summary>
	/// Delete all statuses
	/// </summary>
	public void DeleteAllStatuses() {
		// Runs backwards because DeleteStatus removes entries from currentStatuses.
		for(int i = currentStatuses.Count - 1; i >= 0; i--) {
			DeleteStatus(currentStatuses[i]);
		}
	}

	/// <summary>
	/// Delete status.
	/// </summary>
	/// <param name="skillId">Status skill id.</param>
	public void DeleteStatus(int skillId) {
		for(int i = 0; i < currentStatuses.Count; i++) {
			if(currentStatuses[i] == skillId) {
				// Kept because the entry leaves both lists at once, but the object still has to
				// shrink before it is destroyed.
				GameObject linkForAnimation = statusPictures[i].gameObject;//Need for animation

				statusPictures.RemoveAt(i);
				currentStatuses.RemoveAt(i);

				Timer.Add(0.3f, (float animationTime) => {
					float smoothAnimationTime = Mathf.SmoothStep(scale, 0f, animationTime);
					linkForAnimation.transform.localScale = new Vector3(smoothAnimationTime, smoothAnimationTime, smoothAnimationTime);
				}, () => {
					Destroy(linkForAnimation);
					// Runs after destruction so the remaining pictures slide into the freed slots.
					RepositionPictures();
				});

				break;
			}
		}
	}

	//Positions animation stuff
	private TimerUnit[] positionTimers = null;

	/// <summary>
	/// Makes animation of repositioning pictures according to current list for them
	/// </summary>
	private void RepositionPictures() {
		//Stop current animations
		if(positionTimers != null) {
			// Stops earlier moves so two timers never drive the same picture.
			for(int i = 0; i < positionTimers.Length; i++) {
				if(positionTimers[i] != null) {
					Timer.Stop(ref positionTimers[i]);
					positionTimers[i] = null;
				}
			}
			positionTimers = null;
		}

		//Run new animations
		positionTimers = new TimerUnit[statusPictures.Count];
		for(int i = 0; i < statusPictures.Count; i++) {
			// Per-iteration copy so each closure keeps its own index.
			int pictureIndex = i;
			float oldPosition = ((RectTransform)statusPictures[i].transform).anchoredPosition.x;

			positionTimers[pictureIndex] = Timer.Add(0.3f, (float animationTime) => {
				// Rechecked per tick because the list may shrink while pictures move.
				if(pictureIndex < statusPictures.Count && statusPictures[pictureIndex] != null) {
					float smoothAnimationTime = Mathf.SmoothStep(oldPosition, 80f + ((468f * scale) + 40f) * pictureIndex, animationTime);
					((RectTransform)statusPictures[pictureIndex].transform).anchoredPosition = new Vector2(smoothAnimationTime, 0f);
				}
			}, () => {
				positionTimers[pictureIndex] = null;
			});
		}
	}
}
