/// <summary>
/// Runs the pre-level flow and the dialogue cut scenes: CutSceneActive shows the level's mini
/// tutorial if one exists, else the boost popup if the level has a star record, else the story, and
/// CloseMiniTutorial and CloseBoostShopAndGoNextStep continue that chain. Each story sequence
/// slides the panel in, shows every dialogue page with two portraits and typed text, then slides
/// out. One forceSkip flag, set by Fire1 in Update, is consumed by whichever wait is running: while
/// typing it completes the text, while reading it ends the page.
/// </summary>
[System.Serializable]
public class CutSceneController : UnityEngine.MonoBehaviour {
/* SET IN INSPECTOR */
    /* Cut Scene Animation */
    public UnityEngine.GameObject cutScenePanel;
    public UnityEngine.AnimationClip moveInAnimation = null;
    public UnityEngine.AnimationClip moveOutAnimation = null;

    /* UI */
    public UILabel cutSceneLabel;
    public UISprite leftSprite;
    public UISprite rightSprite;
    public float textSpeed = 3F;
    public float readTime = 100000F;

    /* MiniTutor */
    public UnityEngine.GameObject miniTutorPanel;
    public UISprite spriteShow;
    public UILabel descLB;

    /* Private */
    private float realTextSpeed;
    private bool forceSkip;
    private bool onLoseCutScene = false;
    
    // Use this for initialization
    public virtual void Start() {
        // realTextSpeed is the delay per typed character: textSpeed 3 gives 0.1 / 3 ≈ 0.033 s, -3
        // gives the same, and 0 falls back to 0.1 s.
        if(this.textSpeed > 0) {
            this.realTextSpeed = 0.1f / this.textSpeed;
        }
        else if(this.textSpeed < 0) {
            this.realTextSpeed = 0.1f / UnityEngine.Mathf.Abs(this.textSpeed);
        }
        else {
            this.realTextSpeed = 0.1F;
        }
        
        /* Load Story Animation */
        this.cutScenePanel.animation.AddClip(this.moveInAnimation, this.moveInAnimation.name);
        this.cutScenePanel.animation.AddClip(this.moveOutAnimation, this.moveOutAnimation.name);
        
        /* Clear All Text */
        this.cutSceneLabel.text = string.Empty;
        
        /* Load All Text Story */
        TextManager.LoadTextAssetName("description");
        // Text tables are loaded here, before any sequence or CutSceneActive reads them.
        TextManager.LoadTextAssetName("tutorial");
        TextManager.LoadTextAssetName("level_dialog");
        TextManager.LoadTextMiniTutorial();

        /* Initialize CutScene Sprite Image */
        this.leftSprite.spriteName = "null";
        this.rightSprite.spriteName = "null";
    }

    public virtual void Update() {
        // Only raises the flag; the coroutines clear it once they act on it, so one press skips
        // one step.
        if(UnityEngine.Input.GetButtonDown("Fire1") && !this.forceSkip) {
            this.forceSkip = true;
        }
    }

    public virtual bool CheckShowBoost() {
        // True when an entry whose Id parses to the current level has Star above -1; an empty list
        // or no match gives false.
        foreach(LevelStar Star in DataManager.level.levelList) {
            if(UnityScript.Lang.UnityBuiltins.parseInt(Star.Id) == GameControl.instance.Level && Star.Star > -1) {
                return true;
            }
        }

        return false;
    }

    public virtual void CutSceneActive() {
        if(TextManager.CheckHaveMiniTutorForLevel(GameControl.instance.Level)) {
            StartCoroutine(StartMiniTutorial());
        }
        else if(CheckShowBoost()) {
            UnityEngine.Debug.Log("CheckShowBoost true");
            // The boost path pauses and sets the camera mask itself, since no sequence has run yet
            // to do it.
            UnityEngine.GameObject.Find("Camera").camera.cullingMask = 131072;
            GameControl.Paused();
            BoostShopController.instance.OpenBoostPopup();            
        }
        else {
            // Clearing forceSkip first keeps an earlier stray press from skipping the first page.
            this.forceSkip = false;
            StartCoroutine(CutSceneSequence());
        }
    }

    public virtual System.Collections.IEnumerator CutSceneSequence() {
        GameControl.Paused();

        /* Clear All Text */
        this.cutSceneLabel.text = string.Empty;

        /* Initialize CutScene Sprite Image */
        this.leftSprite.spriteName = "null";
        this.rightSprite.spriteName = "null";

        /* Change Camera Layer */
        UnityEngine.GameObject.Find("Camera").camera.cullingMask = 131072;

        /* In Animation Story */
        yield return new UnityEngine.WaitForSeconds(1);
        this.cutScenePanel.animation.Play(this.moveInAnimation.name);
        yield return new UnityEngine.WaitForSeconds(this.moveInAnimation.length + 0.25f);

        // Keys are "Level N" for the page count and "Level N-i" per page with i from 1; level 4
        // page 1 reads Level 4-1.
        int pageLength = TextManager.GetDialogPageLength("Level " + LevelSetup.levelIndexToSet);

        /* For All Story Per Level */
        for(int index = 0; index < pageLength; ++index) {
            // A Hero01 portrait becomes the player's outfit: Body Cloth2 drops the Cloth prefix,
            // parses 2, adds 1 and shows Hero03. A Body equal to the string null keeps the table's
            // sprite.
            if(TextManager.GetLeftSprite("Level " + LevelSetup.levelIndexToSet + "-" + (index + 1)) == "Hero01" && DataManager.hero.Body != "null") {
                this.leftSprite.spriteName = "Hero0" + (UnityScript.Lang.UnityBuiltins.parseInt(DataManager.hero.Body.Substring("Cloth".Length)) + 1);
            }
            else {
                this.leftSprite.spriteName = TextManager.GetLeftSprite("Level " + LevelSetup.levelIndexToSet + "-" + (index + 1));
            }
            
            this.rightSprite.spriteName = TextManager.GetRightSprite("Level " + LevelSetup.levelIndexToSet + "-" + (index + 1));
            
            this.leftSprite.MakePixelPerfect();
            this.rightSprite.MakePixelPerfect();
            
            /* Animate Text */
            yield return StartCoroutine(ReadStory(TextManager.GetText("Level " + LevelSetup.levelIndexToSet + "-" + (index + 1))));
            
            /* Read Text until Timeout or Skip */
            float timer = 0;

            // Each page waits readTime seconds of frame time or until a press; with the inspector
            // default of 100000 the page in practice stays until a click.
            while(timer < this.readTime) {
                if(this.forceSkip == false) {
                    timer = timer + UnityEngine.Time.deltaTime;
                }
                else {
                    timer = this.readTime;
                    this.forceSkip = false;
                }
                
                yield return null;
            }
        }

        /* Out Animation Story */
        this.cutScenePanel.animation.Play(this.moveOutAnimation.name);
        yield return new UnityEngine.WaitForSeconds(this.moveOutAnimation.length + 0.25f);

        // Only this level-start sequence unpauses; the OR keeps the bits already set and adds
        // 65536.
        GameControl.UnPaused();

        /* Change Camera Layer */
        UnityEngine.GameObject.Find("Camera").camera.cullingMask |= 65536;

        /* Deactivate Story Panel */
        this.cutSceneLabel.transform.parent.gameObject.SetActive(false);
    }

    public virtual void LoseCutSceneActive() {
        // The flag stays true for the whole defeat sequence and is what IsOnLoseCutScene reports.
        this.onLoseCutScene = true;
        this.forceSkip = false;
        StartCoroutine(LoseCutSceneSequence());
    }

    public virtual System.Collections.IEnumerator LoseCutSceneSequence() {
        /* Clear All Text */
        this.cutSceneLabel.text = string.Empty;
        
        /* Initialize CutScene Sprite Image */
        this.leftSprite.spriteName = "null";
        this.rightSprite.spriteName = "null";

        // Re-enables the panel parent that the level-start sequence turned off; unlike that
        // sequence this one neither pauses nor waits a second first, and it leaves the camera mask
        // as set here.
        this.cutSceneLabel.transform.parent.gameObject.SetActive(true);
        
        /* Change Camera Layer */
        UnityEngine.GameObject.Find("Camera").camera.cullingMask = 131072;

        /* In Animation Story */
        this.cutScenePanel.animation.Play(this.moveInAnimation.name);
        yield return new UnityEngine.WaitForSeconds(this.moveInAnimation.length + 0.25f);
        
        // Same page loop as CutSceneSequence, on keys prefixed with Defeat Level.
        int pageLength = TextManager.GetDialogPageLength("Defeat Level " + LevelSetup.levelIndexToSet);
        
        /* For All Story Per Level */
        for(int index = 0; index < pageLength; ++index) {
            if(TextManager.GetLeftSprite("Defeat Level " + LevelSetup.levelIndexToSet + "-" + (index + 1)) == "Hero01" && DataManager.hero.Body != "null") {
                this.leftSprite.spriteName = "Hero0" + (UnityScript.Lang.UnityBuiltins.parseInt(DataManager.hero.Body.Substring("Cloth".Length)) + 1);
            }
            else {
                this.leftSprite.spriteName = TextManager.GetLeftSprite("Defeat Level " + LevelSetup.levelIndexToSet + "-" + (index + 1));
            }
            
            this.rightSprite.spriteName = TextManager.GetRightSprite("Defeat Level " + LevelSetup.levelIndexToSet + "-" + (index + 1));
            
            this.leftSprite.MakePixelPerfect();
            this.rightSprite.MakePixelPerfect();
            
            /* Animate Text */
            yield return StartCoroutine(ReadStory(TextManager.GetText("Defeat Level " + LevelSetup.levelIndexToSet + "-" + (index + 1))));
            
            /* Read Text until Timeout or Skip */
            float timer = 0;

            while(timer < this.readTime) {
                if(this.forceSkip == false) {
                    timer = timer + UnityEngine.Time.deltaTime;
                }
                else {
                    timer = this.readTime;
                    this.forceSkip = false;
                }
                
                yield return null;
            }
        }
        
        /* Out Animation Story */
        this.cutScenePanel.animation.Play(this.moveOutAnimation.name);
        yield return new UnityEngine.WaitForSeconds(this.moveOutAnimation.length + 0.25f);

        /* Deactivate Story Panel */
        this.cutSceneLabel.transform.parent.gameObject.SetActive(false);
        this.onLoseCutScene = false;
    }

    public virtual System.Collections.IEnumerator ReadStory(string storyText) {
        int index = 0;
        string currentText = string.Empty;
        
        // Types one character per realTextSpeed seconds; a press jumps the index to the end and
        // clears the flag, and the assignment after the loop shows the full text. An empty string
        // skips the loop and just clears the label.
        while(index < storyText.Length) {
            if(this.forceSkip == false) {
                currentText = currentText + storyText[index];
                this.cutSceneLabel.text = currentText;

                index += 1;
                yield return new UnityEngine.WaitForSeconds(this.realTextSpeed);
            }
            else {
                index = storyText.Length;
                this.forceSkip = false;
            }
        }
        
        currentText = storyText;
        this.cutSceneLabel.text = currentText;
    }

    public virtual bool IsOnLoseCutScene() {
        return this.onLoseCutScene;
    }

    public virtual System.Collections.IEnumerator StartMiniTutorial() {
        // Pauses and sets the camera mask, then after 1.5 s shows the current level's tutorial
        // panel; play stays paused until CloseMiniTutorial moves the chain on.
        GameControl.Paused();
        /* Change Camera Layer */
        UnityEngine.GameObject.Find("Camera").camera.cullingMask = 131072;

        yield return new UnityEngine.WaitForSeconds(1.5f);
        this.miniTutorPanel.SetActive(true);

        this.descLB.text = TextManager.GetTextMiniTutorial(GameControl.instance.Level);
        this.spriteShow.spriteName = TextManager.GetSpriteNameMiniTutorialForLevel(GameControl.instance.Level);
    }

    public virtual void CloseMiniTutorial() {
        UnityEngine.Debug.Log("CloseMiniTutorial");
        this.miniTutorPanel.SetActive(false);

        // No pause or mask change here, since StartMiniTutorial already did both.
        if(CheckShowBoost()) {
            UnityEngine.Debug.Log("CheckShowBoost true");
            BoostShopController.instance.OpenBoostPopup();            
        }
        else {
            this.forceSkip = false;
            StartCoroutine(CutSceneSequence());
        }
    }

    public virtual void CloseBoostShopAndGoNextStep() {
        // Last step of the chain: proceeds straight to the story sequence.
        BoostShopController.instance.CloseBoostPopup();
        this.forceSkip = false;
        StartCoroutine(CutSceneSequence());
    }

    public virtual void Main() { }
}
