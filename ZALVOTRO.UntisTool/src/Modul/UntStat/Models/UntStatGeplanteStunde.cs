/*
 * Merges planned lessons that share one day-and-hour position into a single team entry. Match
 * decides whether another planned lesson belongs here and Add then takes it in, collecting
 * distinct subjects, classes, rooms and teachers while skipping null subjects and teachers.
 * Position, Unterricht and Schülergruppe come from the first lesson, and UntStatWert is the
 * largest value among the members.
 */
using ZALVOTRO.Collections;
using ZALVOTRO.School;
using ZALVOTRO.School.NRW;
using ZALVOTRO.School.Untis;
using ZALVOTRO.School.Untis.Abstraction;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALVOTRO.UntisTool.Modul.UntStat.Models;

public class UntStatGeplanteStunde
{
	private readonly HashSet<Fach> _fächer;
	private readonly HashSet<Klasse> _klassen;
	private readonly HashSet<Raum> _räume;
	private readonly HashSet<Lehrer> _lehrer;
	private readonly List<GeplanteStunde> _stunden = [];

	public UntStatGeplanteStunde(GeplanteStunde geplanteStunde)
	{
		ArgumentNullException.ThrowIfNull(geplanteStunde);

		_stunden.Add(geplanteStunde);
		_fächer = [];
		_fächer.AddIfNotNull(geplanteStunde.Fach);
		_klassen = geplanteStunde.Klassen.ToHashSet();
		_räume = geplanteStunde.Räume.ToHashSet();
		_lehrer = [];
		_lehrer.AddIfNotNull(geplanteStunde.Lehrer);

		UntStatWert = geplanteStunde.Wert;
	}

	public IEnumerable<GeplanteStunde> Stunden => _stunden;
	public DayAndHour Position => _stunden[0].Position;
	public double UntStatWert { get; private set; }
	public IEnumerable<Fach> Fächer => _fächer;
	public IEnumerable<Klasse> Klassen => _klassen;
	public IEnumerable<Raum> Räume => _räume;
	public IEnumerable<Lehrer> Lehrer => _lehrer;
	public Unterricht Unterricht => _stunden[0].Unterricht;
	public SchulStufe Stufe { get; internal set; }
	public Schülergruppe? Schülergruppe => _stunden[0].Schülergruppe;

	public void Add(GeplanteStunde geplanteStunde)
	{
		ArgumentNullException.ThrowIfNull(geplanteStunde);
		if (geplanteStunde.Position != Position)
			throw new InvalidOperationException("Ungültige Position der Stunde im Team");
		// Keeps the maximum, so members worth 1 and 0.5 give 1, not 1.5.
		UntStatWert = Math.Max(UntStatWert, geplanteStunde.Wert);
		_stunden.Add(geplanteStunde);
		_fächer.AddIfNotNull(geplanteStunde.Fach);
		_klassen.UnionWith(geplanteStunde.Klassen);
		_räume.UnionWith(geplanteStunde.Räume);
		_lehrer.AddIfNotNull(geplanteStunde.Lehrer);
	}

	public bool Match(GeplanteStunde geplanteStunde)
	{
		ArgumentNullException.ThrowIfNull(geplanteStunde);

		if (geplanteStunde.Position != Position)
			return false;

		// With a student group only its identity counts: a lesson matches if any member holds the
		// very same Schülergruppe instance.
		if (geplanteStunde.Schülergruppe != null)
			return _stunden.Any(gs => ReferenceEquals(geplanteStunde.Schülergruppe, gs.Schülergruppe));

		// Without a group, subject, rooms and classes must all match one member, and a lesson with
		// no rooms or no classes never matches.
		return _stunden.Any(gs => IKeyedExtender.Match(geplanteStunde.Fach, gs.Fach)
			&& geplanteStunde.Räume.Any()
			&& IKeyedExtender.Match(geplanteStunde.Räume, gs.Räume)
			&& geplanteStunde.Klassen.Any()
			&& IKeyedExtender.Match(geplanteStunde.Klassen, gs.Klassen));
	}

	public override string ToString() => $"{Position} - {string.Join(";", _klassen)}/{string.Join(";", _lehrer)}/{string.Join(";", _fächer)}/{string.Join(";", _räume)}";
}
