using UnityEngine;

public static class UtilityLib
{
	// Returns true if any one of the object are null
	public static bool CheckIfOneIsNull(params System.Object[] param)
    {
        // A null array counts as nothing being null. A lone null argument binds to that array, so
        // CheckIfOneIsNull(null) returns false.
        if (param != null)
        {
            foreach (System.Object o in param)
            {
                if (o == null)
                    return true;
            }
        }

        return false;
    }

    // Helper function to create and initialize Manager
    public static T CreateManager<T>(Manager parent, params System.Object[] param)
        where T : Manager, new()
    {
        // Returns null before constructing anything when there is no parent. Initialize runs
        // before SetParent, so the manager has its arguments before it is attached.
        if (parent == null)
            return null;

        T manager = new T();
        manager.Initialize(param);
        manager.SetParent(parent);
        return manager;
    }

    // Make the object's parent the current scene
    public static void SetParentToCurrentScene(GameObject obj)
    {
        if (obj == null)
            return;

        SetParentToCurrentScene(obj.transform);
    }

    // Make the object's parent the current scene
    public static void SetParentToCurrentScene(Transform trans)
    {
        if (SceneManager.Instance == null)
            return;

        Scene curScene = SceneManager.Instance.CurrentScene;

        if (curScene == null || curScene.Root == null)
            return;

        // Assigning parent keeps the object's world position, rotation and scale, so its local
        // values change to compensate.
        trans.parent = curScene.Root.transform;
    }

    // Convenient method to hide the current scene, start transition, then replace it with the new scene.
    public static void ReplaceCurrentSceneTransition<T>(TransitionAnimationManager.TransitionTypes type)
        where T : Scene, new()
    {
        if (SceneManager.Instance == null || SceneManager.Instance.CurrentScene == null)
            return;

        // Keep root alive, but hide all other managers.
        SceneManager.Instance.CurrentScene.UIManager.IsActive = false;

        // The scene change runs in the callback given to StartTransition, not here. Until then the
        // old scene stays in place with its UI hidden.
        TransitionAnimationManager.StartTransition(type,
            delegate
            {
                SceneManager.Instance.ReplaceCurrentScene<T>();
            });
    }

    // Convenient method to hide the current scene, start transition, then set the new scene as its child.
    public static void SetCurrentSceneChildWithTransition<T>(TransitionAnimationManager.TransitionTypes type)
        where T : Scene, new()
    {
        if (SceneManager.Instance == null || SceneManager.Instance.CurrentScene == null)
            return;

        // Keep root alive, but hide all other managers.
        SceneManager.Instance.CurrentScene.UIManager.IsActive = false;

        // As above, the child scene is set only from inside the transition callback.
        TransitionAnimationManager.StartTransition(type,
            delegate
            {
                SceneManager.Instance.SetCurrentSceneChild<T>();
            });
    }

    // Safely destroys a GameObject
    public static void SafeDestroy(GameObject gameObj)
    {
        // Unity's null check is also false for an already destroyed object. Destroy itself takes
        // effect at the end of the frame.
        if (gameObj != null)
            GameObject.Destroy(gameObj);
    }

    // Safely sets the GameObject active
    public static void SafeSetActive(GameObject gameObj, bool isActive)
    {
        if (gameObj != null)
            gameObj.SetActive(isActive);
    }

    // Safely sets the GameObject active
    public static void SafeSetActive(this Transform trans, bool isActive)
    {
        if (trans != null)
            SafeSetActive(trans.gameObject, isActive);
    }

    // Sets the lossy scale of a GameObject using its transform
    public static void SetLossyScale(GameObject gObj, Vector3 newScale)
    {
        if (gObj != null)
            SetLossyScale(gObj.transform, newScale);
    }

    // Sets the lossy scale of a GameObject using its transform
    public static void SetLossyScale(this Transform trans, Vector3 newScale)
    {
        if (trans == null)
            return;

        // Can't change scale if there is no parent
        if (trans.parent == null)
        {
            trans.localScale = newScale;
            return;
        }

        // Dividing by the parent's lossy scale makes the world scale come out as newScale. For
        // example, newScale 2 under a parent scaled 4 gives localScale 0.5. A zero parent
        // component gives infinity or NaN.
        trans.localScale =
                    new Vector3(
                        newScale.x / trans.parent.lossyScale.x,
                        newScale.y / trans.parent.lossyScale.y,
                        newScale.z / trans.parent.lossyScale.z
                        );
    }

    // Changes the sorting layer of the renderer on the given Transform
    public static void ChangeSortingLayer(Transform rendererTransform, string sortingLayerName, int sortingOrder)
    {
        if (rendererTransform == null)
        {
            Debug.LogWarning("Transform is null");
            return;
        }

        // A Transform may carry both a Renderer and a TextMesh, so both branches can apply in the
        // same call.
        Renderer rend = rendererTransform.GetComponent<Renderer>();
        if (rend != null)
        {
            rend.sortingLayerName = sortingLayerName;
            rend.sortingOrder = sortingOrder;
        }

        // Check for text mesh object
        TextMesh textMesh = rendererTransform.GetComponent<TextMesh>();
        if (textMesh != null)
        {
            // Change the shader of the text mesh for use in ScrollView
            MeshRenderer textMeshRend = rendererTransform.GetComponent<MeshRenderer>();
            // Reading material gives this renderer its own material instance, so other text meshes
            // sharing the original keep their shader.
            textMeshRend.material.shader = Resources.Load<Shader>("Test/MaskedText");
        }
    }

    // Changes text text of a TextMesh of a given Transform
    public static void ChangeText(Transform textRoot, string newText)
    {
        if (textRoot == null)
            return;

        ChangeText(textRoot.GetComponent<TextMesh>(), newText);
    }

    // Changes text text of a TextMesh
    public static void ChangeText(TextMesh tMesh, string newText)
    {
        if (tMesh != null) tMesh.text = newText;
    }

    // Changes text shader of a TextMesh of a given Transform
    public static void ChangeTextShader(Transform textRoot, Shader newShader)
    {
        if (textRoot == null || newShader == null)
            return;

        MeshRenderer tMeshRenderer = textRoot.GetComponent<MeshRenderer>();
        if (tMeshRenderer != null && tMeshRenderer.material != null)
            tMeshRenderer.material.shader = newShader;
    }

    // Changes sprite of the SpriteRenderer of the given Transform
    public static void ChangeSprite(Transform rendRoot, Sprite newSprite)
    {
        if (rendRoot == null)
            return;

        ChangeSprite(rendRoot.GetComponent<SpriteRenderer>(), newSprite);
    }

    // Changes sprite of a SpriteRenderer
    public static void ChangeSprite(SpriteRenderer rend, Sprite newSprite)
    {
        if (rend != null) rend.sprite = newSprite;
    }

    // Returns the integer as a string with "," after every third digit
    public static string AddCommaToInt(int score)
    {
        // Digits are copied from the right, with a comma prepended after every third digit unless
        // that digit was the leftmost or only a minus sign is left of it. For example, 1234567 gives
        // "1,234,567" and -123456 gives "-123,456".
        string scoreStr = score.ToString();
        string commaScore = string.Empty;
        for (int i = 0; i < scoreStr.Length; i++)
        {
            commaScore = scoreStr[scoreStr.Length - i - 1] + commaScore;
            if ((i + 1) % 3 == 0 && i != (scoreStr.Length - 1) && scoreStr[scoreStr.Length - i - 2] != '-')
            {
                commaScore = "," + commaScore;
            }
        }
        return commaScore;
    }

    // Given an array returns index based on probabilities
    // Note that it returns -1 if the array is null or failed for some reason
    // Note also that the array must contain the probability of each index that sum up to 1.0f
    public static int GetIndexFromProbabilityArray(float[] probabilityArray)
    {
        if (probabilityArray == null)
            return -1;

        // Unity's float Random.Range includes both ends, so the roll can be exactly 0 or 1.
        float rAmnt = Random.Range(0.0f, 1.0f);
        float totalSum = 0.0f;
        for (int i = 0; i < probabilityArray.Length; i++)
        {
            // Zero entries are skipped, so a roll of 0 never selects an index with no probability.
            if (probabilityArray[i] == 0.0f)
                continue;

            totalSum += probabilityArray[i];
            // Example {0.2, 0.5, 0.3}: a roll of 0.6 passes 0.2, stops at the running total 0.7
            // and returns 1.
            if (rAmnt <= totalSum)
                return i;
        }

        // Reached when the array is empty or its entries sum below the roll. This includes float
        // rounding that leaves the total just under 1.
        return -1;
    }

    // Shuffles the given array
    public static void ShuffleArray<T>(ref T[] thisArray)
    {
        // The int Random.Range excludes its upper bound, so index is 0..i and each position swaps
        // with itself or an earlier one. A null array throws.
        for (int i = thisArray.Length - 1; i >= 0; i--)
        {
            int index = Random.Range(0, i + 1);
            T temp = thisArray[i];
            thisArray[i] = thisArray[index];
            thisArray[index] = temp;
        }
    }

    // Prints the stats of the given results
    public static void PrintStats(float[] results)
    {
        if (results == null || results.Length == 0)
        {
            return;
        }

        float average = 0.0f;
        // These extreme starting values make the first element replace both min and max.
        float min = float.MaxValue;
        float max = float.MinValue;
        for (int i = 0; i < results.Length; i++)
        {
            average += results[i];
            if (results[i] < min)
            {
                min = results[i];
            }
            if (results[i] > max)
            {
                max = results[i];
            }
        }
        average /= results.Length;

        float sd = 0.0f;
        for (int i = 0; i < results.Length; i++)
        {
            sd += Mathf.Pow(results[i] - average, 2.0f);
        }
        // This is the population deviation, dividing by N. For example, {2, 4} gives average 3 and
        // sd 1.
        sd = Mathf.Sqrt(sd / results.Length);

        Debug.Log("average out of " + (results.Length).ToString() + " tries: " + average);
        Debug.Log("min value: " + min.ToString() + " |max value: " + max.ToString());
        Debug.Log("standard deviation: " + sd);
    }

    // Prints the stats of the given results
    public static void PrintStats(int[] results)
    {
        if (results == null || results.Length == 0)
        {
            return;
        }

        float[] floatResults = new float[results.Length];
        for (int i = 0; i < results.Length; i++)
        {
            // Integers beyond 2^24 in magnitude lose precision in the float conversion.
            floatResults[i] = (float)results[i];
        }

        PrintStats(floatResults);
    }
}
