/*
 * Drives the journey question map: it shuffles themes onto the question items, marks one item at
 * random as double score, and reveals the answerable items with staggered animations. PickQuestion
 * records the chosen item's index and passes its theme, difficulty and double-score flag to
 * JourneyMode.OpenQuestion. Progress then completes that item and unlocks its nextQuestions, or
 * calls FinishLevel when it has none. Checkpoint rewinds to the last multiple-of-five position and
 * restores CheckpointScore. The canAnswer field blocks new picks while Progress animates, and
 * JourneyMode's own CurrentQuestion decides where FillQuestionThemes and Checkpoint resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestionsProgress : MonoBehaviour {
    /// <summary>
    /// Question items in map order, indexed as QuestionItem.id - 1, the same way PickQuestion
    /// computes it; each entry needs QuestionItem and UISprite components.
    /// </summary>
    public List<GameObject> Questions = new List<GameObject>();
    /// <summary>
    /// Loaded and shuffled in Start; FillQuestionThemes reads indices 0 to 5, so it needs at least
    /// six entries.
    /// </summary>
    public List<ThemeInfo> Themes = new List<ThemeInfo>();
     
    /// <summary>
    /// Index into Questions of the item last picked, which Progress completes; separate from
    /// JourneyMode's CurrentQuestion.
    /// </summary>
    public int CurrentQuestion;
    /// <summary>
    /// Gate checked by PickQuestion; Progress clears it while animating and sets it again only when
    /// more questions follow.
    /// </summary>
    public bool canAnswer = true;

    public AudioClip CompletedSound;
    public AudioClip UnlockedSound;

    public GameObject JourneyMode;
    public MainMenu mMenu;

    public List<GameObject> Checkpoints = new List<GameObject>();

    /// <summary>
    /// Index of the single item given the double-score badge, chosen anew each time
    /// FillQuestionThemes runs.
    /// </summary>
    public int DoubleScoreQuestion;

    /// <summary>
    /// Value written back into JourneyMode.Score when Checkpoint rewinds.
    /// </summary>
    public float CheckpointScore;
    public int CurrentCheckpoint;

    void Awake () {

    }

    void Start () {
        JourneyMode = GameObject.Find("JourneyMode");
        mMenu = GameObject.Find("Game").gameObject.GetComponent<MainMenu>();
        Themes = DatabaseGetter.getThemes();
        // Shuffling before assignment changes which themes land in the six-slot cycle.
        RandomizeThemes(Themes);

        StartCoroutine(FillQuestionThemes());
        // Removes this object's SpringPanel; the scroll steps below test for a SpringPanel on the
        // question's parent and skip scrolling when none is found.
        Invoke("RemoveSpring", -0.5f);
    }

    void RemoveSpring(){
        Destroy(this.gameObject.GetComponent("SpringPanel"));
    }

    IEnumerator FillQuestionThemes () {
        // Dims every item to 25% alpha and locks it, so only the items unlocked below stand out.
        DisableAllQuestions();
        Debug.Log ("FillQuestions");

        // Reopens the item at this class's CurrentQuestion index for answering.
        Questions[CurrentQuestion].GetComponent<QuestionItem>().canAnswer = true;

        // Range(int, int) excludes its maximum, so any index from 0 to Count - 1 can be chosen.
        DoubleScoreQuestion = UnityEngine.Random.Range(0, Questions.Count);
        for(int i = 0; i < Questions.Count; i++){
            // Themes repeat every six items: with 20 questions, item 7 gets Themes[1] and item 12
            // gets Themes[0].
            ThemeInfo cTheme = Themes[i % 6];
            Questions[i].GetComponent<QuestionItem>().MyTheme = cTheme;
            Questions[i].GetComponent<UISprite>().spriteName = cTheme.QuestionBackground;

            if(i == DoubleScoreQuestion){
                Questions[i].transform.FindChild("DoubleScore").gameObject.SetActive(true);
                // Only this item has doubleScore set here; the others keep their existing value,
                // which PickQuestion forwards unchanged.
                Questions[i].GetComponent<QuestionItem>().doubleScore = 1;
            }
        }

        // At the start of the journey only the first item is shown; otherwise the successors of
        // the saved journey question are unlocked one by one.
        if(JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion == 0){
            Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().GetComponent<UISprite>().color = new Color (1f, 1f, 1f, 1f);
            Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().gameObject.GetComponent<Animator>().SetTrigger("CanAnswer");
            Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().gameObject.GetComponent<Animator>().SetTrigger("Unlocked");
        }else{
            for(int i = 0; i < Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().nextQuestions.Count; i++){
                Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].gameObject.GetComponent<Animator>().SetBool("CanAnswer", true);
                Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].gameObject.GetComponent<Animator>().SetTrigger("Unlocked");
                // The short wait lets the unlock animation start before the item becomes
                // answerable and is raised; the 0.3 s wait staggers the next one.
                yield return new WaitForSeconds (0.085f);
                Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<QuestionItem>().canAnswer = true;
                // Assigning the result of += still adds 5 only once, which draws unlocked items
                // above their locked neighbours.
                Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().depth = Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().depth += 5;
                Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().color = new Color (1f, 1f, 1f, 1f);
                yield return new WaitForSeconds (0.3f);
            }
        }

    }

    void DisableAllQuestions () {
        for(int i=0; i<Questions.Count; i++){
            Questions[i].GetComponent<UISprite>().color = new Color (1f, 1f, 1f, 0.25f);
            Questions[i].GetComponent<QuestionItem>().canAnswer = false;
        }
    }

    /// <summary>
    /// Floors to a multiple of five: 13 becomes 10, 4 becomes 0 and 15 stays 15.
    /// </summary>
    int round (int i) {
        return Mathf.CeilToInt(Mathf.Floor(i/5f)*5f);
    }

    public void AnimateCheckpoint(){

    }

    public IEnumerator Checkpoint () {
        Debug.Log ("Checkpoint current question " + JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion);
        // Finds the checkpoint at or below the journey's current question.
        int check = round(JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion);
        int questionCheck = 0;
        Debug.Log ("CURRENT QUESTION FOR CHECK : " + JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion);
        Debug.Log ("ROUND RESULT : " + check);
        // Maps each checkpoint to the journey question to resume from and to the item whose
        // nextQuestions get unlocked; for example, current 12 rounds to 10, sets the journey to 10
        // and unlocks the successors of item 19. Any other rounded value leaves questionCheck at 0
        // and the journey index unchanged, so the first branch below unlocks that index.
        if(check == 0){
            questionCheck = 0;
            JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion = 0;
        }else if (check == 5){
            JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion = 5;
            questionCheck = 8;
        }else if(check == 10){
            JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion = 10;
            questionCheck = 19;
        }else if(check == 15){
            JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion = 15;
            questionCheck = 29;
        }

        Debug.Log ("QuestionCheck : " + questionCheck);

        // The score resets to the value saved at the checkpoint, both in JourneyMode and in its
        // label.
        JourneyMode.gameObject.GetComponent<JourneyMode>().Score = CheckpointScore;
        JourneyMode.gameObject.GetComponent<JourneyMode>().JourneyLevelScoreLabel.transform.GetChild(0).transform.FindChild("JourneyLevelScoreLabel").gameObject.GetComponent<UILabel>().text = CheckpointScore.ToString();
        DisableAllQuestions();

        Debug.Log ("Checkpoint");
        // Pauses one second after dimming before it reveals the unlocked items.
        yield return new WaitForSeconds (1f);

        if(questionCheck == 0){
            Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().GetComponent<UISprite>().color = new Color (1f, 1f, 1f, 1f);
            Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().canAnswer = true;
            Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().gameObject.GetComponent<Animator>().SetTrigger("CanAnswer");
            Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].GetComponent<QuestionItem>().gameObject.GetComponent<Animator>().SetTrigger("Unlocked");
            // Scrolls only when the item's parent has a SpringPanel and the item sits above -76
            // locally; the target of -y moves the item to the panel's origin.
            if(Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].gameObject.transform.parent.GetComponent<SpringPanel>()){
                if(Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].transform.localPosition.y > -76){
                    Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].gameObject.transform.parent.GetComponent<SpringPanel>().target = new Vector3(0, -Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].transform.localPosition.y, 0);
                    Questions[JourneyMode.gameObject.GetComponent<JourneyMode>().CurrentQuestion].gameObject.transform.parent.GetComponent<SpringPanel>().enabled = true;
                }
            }
        }else{
            // Scrolls to, unlocks, raises and brightens each successor of the checkpoint item in
            // turn, with the same timing as FillQuestionThemes.
            for(int i = 0; i < Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions.Count; i++){
                if(Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].gameObject.transform.parent.GetComponent<SpringPanel>()){
                    if(Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].gameObject.transform.localPosition.y > -76){
                        Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].gameObject.transform.parent.GetComponent<SpringPanel>().target = new Vector3(0, -Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].gameObject.transform.localPosition.y, 0);
                        Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].gameObject.transform.parent.GetComponent<SpringPanel>().enabled = true;
                    }
                }
                Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].gameObject.GetComponent<Animator>().SetBool("CanAnswer", true);
                Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].gameObject.GetComponent<Animator>().SetTrigger("Unlocked");
                yield return new WaitForSeconds (0.085f);
                Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<QuestionItem>().canAnswer = true;
                Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().depth = Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().depth += 5;
                Questions[questionCheck].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().color = new Color (1f, 1f, 1f, 1f);
                yield return new WaitForSeconds (0.3f);
            }
        }
    }

    public IEnumerator Progress () {

        // Blocks PickQuestion for the whole animation.
        canAnswer = false;
        DisableAllQuestions();
        JourneyMode.gameObject.GetComponent<JourneyMode>().JourneyLevelScoreLabel.transform.GetChild(0).transform.FindChild("JourneyLevelScoreLabel").gameObject.GetComponent<UILabel>().text = JourneyMode.gameObject.GetComponent<JourneyMode>().Score.ToString();

        mMenu.SwitchBackgroundQuestions();

        // An item with no successors is the last one, so the level ends there and canAnswer stays
        // false.
        if(Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions.Count > 0){
            JourneyMode.GetComponent<JourneyMode>().JourneyQuestions.SetActive(true);
            Questions[CurrentQuestion].gameObject.GetComponent<UISprite>().color = new Color (1f, 1f, 1f, 1f);
            Questions[CurrentQuestion].gameObject.GetComponent<Animator>().SetTrigger("Completed");
            Debug.Log ("CURRENT QUESTION " + Questions[CurrentQuestion].gameObject.name);
            // Lets the Completed animation play, then disables the Animator and resets the scale
            // so the item rests at normal size, and re-enables the Animator after 0.05 s.
            yield return new WaitForSeconds (1.5f);
            Questions[CurrentQuestion].gameObject.GetComponent<Animator>().enabled = false;
            Questions[CurrentQuestion].gameObject.transform.localScale = Vector3.one;
            yield return new WaitForSeconds (0.05f);
            Questions[CurrentQuestion].gameObject.GetComponent<Animator>().enabled = true;
            for(int i = 0; i < Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions.Count; i++){
                Debug.Log ("NEXT QUESTION " + i + " : " + Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].gameObject.name);
                Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<QuestionItem>().canAnswer = true;
                Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].gameObject.GetComponent<Animator>().SetBool("CanAnswer", true);
                Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].gameObject.GetComponent<Animator>().SetTrigger("Unlocked");
                yield return new WaitForSeconds (0.085f);
                Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().depth = Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().depth += 5;
                Questions[CurrentQuestion].GetComponent<QuestionItem>().nextQuestions[i].GetComponent<UISprite>().color = new Color (1f, 1f, 1f, 1f);
                // Uses a shorter 0.1 s stagger than the 0.3 s used when the map is first filled.
                yield return new WaitForSeconds (0.1f);
            }
            // Returns to the map and allows new picks only after every successor has been
            // unlocked.
            JourneyMode.GetComponent<JourneyMode>().GoBackToQuestions();
            mMenu.BackButtonCall();
            canAnswer = true;
        }else{
            JourneyMode.GetComponent<JourneyMode>().FinishLevel();
            Debug.Log ("Level Finished");
        }
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: each slot i swaps with a random slot from i to the end, so
    /// every order is equally likely.
    /// </summary>
    void RandomizeThemes(List<ThemeInfo> ThemesList) {
        for(int i = 0; i<ThemesList.Count; i++){
            ThemeInfo tmp = ThemesList[i];
            int rand = UnityEngine.Random.Range(i, ThemesList.Count);
            ThemesList[i] = ThemesList[rand];
            ThemesList[rand] = tmp;      
        }
    }

    /// <summary>
    /// Picks any theme with equal chance; an empty Themes list makes the indexer throw.
    /// </summary>
    ThemeInfo GetRandomTheme () {
        int rand = UnityEngine.Random.Range(0, Themes.Count);
        return Themes[rand];
    }

    void PickQuestion (GameObject go) {
        if(canAnswer){
            // The ids are 1-based; the index is stored even when the item is still locked.
            CurrentQuestion = go.GetComponent<QuestionItem>().id - 1;
            if(go.GetComponent<QuestionItem>().canAnswer){
                // Skips scrolling on maps of exactly nine questions; otherwise the target -y - 154
                // places the item 154 units below the origin, so an item at y = 100 gives a target
                // of -254.
                if(go.gameObject.transform.parent.GetComponent<SpringPanel>() && go.gameObject.transform.parent.gameObject.GetComponent<QuestionsProgress>().Questions.Count != 9){
                    if(go.transform.localPosition.y > -76){
                        go.gameObject.transform.parent.GetComponent<SpringPanel>().target = new Vector3(0, -go.transform.localPosition.y - 154, 0);
                        go.gameObject.transform.parent.GetComponent<SpringPanel>().enabled = true;
                    }
                }

                // OpenQuestion reads this list by position: theme id, then difficulty, then the
                // double-score flag.
                List<int> parameters = new List<int>();
                parameters.Add(go.GetComponent<QuestionItem>().MyTheme.id);
                parameters.Add(go.GetComponent<QuestionItem>().difficulty);
                parameters.Add(go.GetComponent<QuestionItem>().doubleScore);
                this.JourneyMode.GetComponent<JourneyMode>().OpenQuestion(parameters);
            }
        }
    }
}
