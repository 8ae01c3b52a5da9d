/*
 * Builds Subject and SubjectGroup models from a single Stundenplan that the service keeps for its
 * whole lifetime. The two GetAll methods load from the plan once and return the same cached lists
 * on later calls, while the Load methods build new collections on every call.
 * GetSubjectsForStudentAsync works on its own: it finds the current period and the student's
 * class, takes subjects from the student's course choices or from the class lessons, and attaches
 * the number of lessons held for each subject.
 */
using ZALVOTRO.School.Untis;
using ZALVOTRO.Collections;
using ZALVOTRO.UntisTool.Modul.WebUntis.Models;
using Student = ZALVOTRO.UntisTool.Modul.WebUntis.Models.Student;

namespace ZALVOTRO.UntisTool.Modul.WebUntis.Services.Factorys
{
    public class SubjectService
    {
        private Stundenplan stundenplan;
        /// <summary>
        /// Filled on the first call to GetAllSubjectsAsync; later calls return this same instance,
        /// so all callers share it.
        /// </summary>
        private readonly ObservableList<Subject> AllSubjects;
        private readonly ObservableList<SubjectGroup> AllSubjectGroups;

        public SubjectService(Stundenplan plan)
        {
            stundenplan = plan;


            AllSubjects = [];
            AllSubjectGroups = [];
        }


        public async Task<ObservableList<Subject>> GetAllSubjectsAsync()
        {
            // Emptiness is the cache test, so a plan with no subjects is loaded again on every
            // call.
            if (AllSubjects.Any())
                return AllSubjects;

            var subjects = await LoadSubjectsFromPlanAsync();
            AllSubjects.Assign(subjects);
            return AllSubjects;
        }

        public async Task<ObservableList<SubjectGroup>> GetAllSubjectGroupsAsync()
        {
            if (AllSubjectGroups.Any())
                return AllSubjectGroups;

            var groups = await LoadSubjectGroupsFromPlanAsync();
            AllSubjectGroups.Assign(groups);
            return AllSubjectGroups;
        }


        public async Task<IEnumerable<SubjectGroup>> LoadSubjectGroupsFromPlanAsync()
        {
            var subjects = new ObservableList<SubjectGroup>();
            // Groups subjects by their Fachgruppe object; subjects without a group share the null
            // key and end up in one group named ohne Fachgruppe.
            foreach (var group in stundenplan.Fächer.GroupBy(f => f.Fachgruppe))
            {
                var groupModel = new SubjectGroup()
                { Name = group.Key?.Name ?? "ohne Fachgruppe", Subjects = [] };
                foreach (var subject in group)
                {
                    // Here the subject name is passed to the constructor, whereas
                    // LoadSubjectsFromPlanAsync passes the subject key.
                    var element = new Subject(subject.Name)
                    { Name = subject.Name };
                    groupModel.Subjects.Add(element);
                }

                subjects.Add(groupModel);
            }

            return subjects;
        }
        public async Task<IEnumerable<Subject>> LoadSubjectsFromPlanAsync()
        {
            var subjects = new ObservableList<Subject>();
            foreach (var subject in stundenplan.Fächer)
            {
                var element = new Subject(subject.Key)
                { Name = subject.Name };

                subjects.Add(element);
            }

            return subjects;
        }
        public async Task<IEnumerable<Subject>> GetSubjectsForStudentAsync(Student student)
        {
            var result = new List<Subject>();

            // Today is forced into the school year, so a plan that is not current still has a period.
            var periode = stundenplan.Perioden.FindOrDefault(stundenplan.Schuljahr.Force(DateOnly.FromDateTime(DateTime.Today)));
            // Only the first class assignment is used; a student with no assignments gets no
            // subjects.
            var klasse = stundenplan.Klassen.FirstOrDefault(f => f.Key == student.ClassAssignments.FirstOrDefault()?.ClassName);
            if (klasse is null || periode is null) return result;
            // Counts the lessons the class held across the school year, per subject key: held
            // lessons D, D, M give D=2 and M=1, and lessons without a subject are counted under
            // Unbekannt.
            var lessons_delayed_group = klasse.GetGehalteneStunden(stundenplan.Schuljahr).GroupBy(f => f.Fach?.Key ?? "Unbekannt").ToDictionary(g => g.Key, g => g.Count());
            // Lesson rows of the class in the current period; they supply the subjects when the
            // student has no course choices for that period.
            var lessons = klasse.GetUnterrichtszeilen(periode);

            // Matches the student to the plan by UntisKey; if no student matches, the class
            // lessons are used instead.
            var student_uk = stundenplan.Studenten.FirstOrDefault(s => s.Key == student.UntisKey);

            // Course choices for the period take precedence, so a student who has choices gets
            // only the chosen subjects and not every subject of the class.
            IEnumerable<Fach>? subjects =
                student_uk is not null
                    && student_uk.Kurswahlen.TryGetValue(periode, out var kurswahlen)
                ? kurswahlen.Select(w => w.Fach)
                : lessons.Select(w => w.Fach);
            // Distinct keeps each subject once, even when it appears in several lesson rows or
            // choices.
            foreach (var subject_uk in subjects.Distinct())
            {
                // A subject with no held lessons leaves count at 0, so it is still returned, with
                // zero lessons taught.
                _ = lessons_delayed_group.TryGetValue(subject_uk.Key, out var count);
                result.Add(new Subject(subject_uk.Key, lessonsteached: count, subject_uk.Fachgruppe?.Key));
            }


            return result;
        }
    }
}
