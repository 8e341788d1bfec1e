/*
 * Declares attendance states and activity kinds. KindActivity runs from 0 to 4 because Events.Kind
 * derives it from a one-based type id.
 */
namespace NORRERA.App.Models.Enums
{
    public enum AttendanceType
    {
        Present = 0,
        Late = 1,
        Absent = 2,
        JustifiedAbsence = 3
    }

    public enum KindActivity
    {
        Homework = 0,
        SchoolActivity = 1,
        PersonalEvent = 2,
        PersonalActivity = 3,
        CallSession = 4
    }
}
