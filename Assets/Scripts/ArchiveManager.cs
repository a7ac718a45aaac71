/*
 * Declares ArchiveManager with only an empty constructor and no state.
 */
using UnityEngine;

public class ArchiveManager {

    public ArchiveManager() {

    }
}
