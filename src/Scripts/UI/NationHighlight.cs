/*
 * Each frame, this shows blackCircle unless the "new_word" achievement is held.
 */
using UnityEngine;
using DG.Tweening;

public class NationHighlight: MonoBehaviour {
  public CanvasGroup self;

  [SerializeField] 
  public GameObject blackCircle;

  public void Start() {
    self = GetComponent<CanvasGroup>();
  }
  public void Update() {
    blackCircle.SetActive(!Events.instance.achievementData.HasAchievement("new_word"));
  }
}
