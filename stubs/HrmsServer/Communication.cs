// Part of the stand-in for the HRMS web API: section E, events with images, documents, opinion poll, newsletters,
// vacancies, suggestions, awards and memos.
using static HRMS.ServiceLayer.ServiceClasses;

namespace HrmsServer
{
	public static class Communication
	{
		/// <summary>"option - NN%|option - NN%|..." from the stored votes, one segment per option in order.</summary>
		public static string PollResult(Poll p)
		{
			int total = p.Votes.Count;
			return string.Join("|", p.Options.Select((o, i) =>
			{
				int pct = total == 0 ? 0 : (int)Math.Round(100.0 * p.Votes.Count(v => v.Option == i) / total, MidpointRounding.AwayFromZero);
				return o + " - " + pct.ToString("00", Store.Inv) + "%";
			}));
		}

		public static void Map(Routes r)
		{
			var s = r.Store;

			r.On("/GetEventList", q =>
			{
				var events = s.S.events.OrderByDescending(ev => Store.ParseDate(ev.EventDate)).ToList();
				if (int.TryParse(q.Q("Count"), out int c) && c > 0) events = events.Take(c).ToList();
				if (events.Count == 0) return new RootObject_EventList { Flag = false, Message = "No event found." };
				return new RootObject_EventList
				{
					Flag = true, Message = "",
					SbEventLst = events.Select(ev => new SbEventLst
					{
						EventID = ev.EventID, EventName = ev.EventName, EventDate = ev.EventDate,
						EventPrimaryImage = ev.Images.Count > 0 ? q.FileUrl(ev.Images[0].Name) : "",
					}).ToList(),
				};
			});

			r.On("/GetEventDetails", q =>
			{
				var ev = s.S.events.FirstOrDefault(x => x.EventID == q.Q("EventID"));
				if (ev == null) return new RootObject_EventListDetail { Flag = false, Message = "Event not found." };
				return new RootObject_EventListDetail
				{
					Flag = true, Message = "",
					SbEventDetails = new List<SbEventDetail>
					{
						new SbEventDetail
						{
							EventName = ev.EventName, EventDt = ev.EventDate, EventDtl = ev.EventDtl,
							SbEventImageList = ev.Images.Select(i => new SbEventImageList { EventImage = q.FileUrl(i.Name) }).ToList(),
						},
					},
				};
			});

			r.On("/GetVacancy", q => s.S.vacancies.Count == 0 ? new RootObject_VacancyDetail { Flag = false, Message = "No vacancy found." }
				: new RootObject_VacancyDetail
				{
					Flag = true, Message = "",
					LstVacancyDtl = s.S.vacancies.Select(v => new LstVacancyDtl
					{
						VcnNo = v.VcnNo, DesgNm = v.DesgNm, DeptNm = v.DeptNm, EduNm = v.EduNm, VcnEdu = v.VcnEdu, VcnPosts = v.VcnPosts, VcnExpReq = v.VcnExpReq,
					}).ToList(),
				});

			r.On("/GetNewsLetter", q => s.S.newsletters.Count == 0 ? new RootObject_NewsLetter { Flag = false, Message = "No newsletter found." }
				: new RootObject_NewsLetter
				{
					Flag = true, Message = "",
					SbNewsLtr = s.S.newsletters.OrderByDescending(n => Store.ParseDate(n.NewsDate))
						.Select(n => new SbNewsLtr { NewsDate = n.NewsDate, NewsHeadline = n.NewsHeadline, NewsDetails = n.NewsDetails }).ToList(),
				});

			r.On("/GetDocumentDetails", q => s.S.documents.Count == 0 ? new RootObject_DocumentList { Flag = false, Message = "No document found." }
				: new RootObject_DocumentList
				{
					Flag = true, Message = "",
					SbDocumentLst = s.S.documents.Select(d => new SbDocumentLst
					{
						DocumentSubject = d.DocumentSubject, DocumentType = d.DocumentType, DocumentLink = q.FileUrl(d.FileName),
						DocumentExt = Path.GetExtension(d.FileName).TrimStart('.').ToLowerInvariant(),
					}).ToList(),
				});

			r.On("/GetOpinionPollDtl", q =>
			{
				var p = s.S.opinionPoll;
				if (p == null || p.Options.Count == 0) return new RootObject_OpinionPoll { Flag = false, Message = "No opinion poll is open." };
				string Opt(int i) => i < p.Options.Count ? p.Options[i] : null;
				return new RootObject_OpinionPoll
				{
					Flag = true, Message = "",
					OpinionPoolLst = new List<OpinionPoolLst>
					{
						new OpinionPoolLst
						{
							QuestionID = p.QuestionID, Question = p.Question, OpiDateRange = p.OpiDateRange, OpinionReview = PollResult(p),
							Option1 = Opt(0), Option2 = Opt(1), Option3 = Opt(2), Option4 = Opt(3), Option5 = Opt(4),
						},
					},
				};
			});

			r.On("/PostOpinionPollDtl", q =>
			{
				var b = q.BodyAs<OpinionPollFormClass>();
				var p = s.S.opinionPoll;
				RootObject_PostOpinionPoll No(string m) => new RootObject_PostOpinionPoll { Flag = false, Message = m };
				if (b == null) return No("Invalid request.");
				if (s.Emp(b.EmployeeCode) == null) return No("Employee not found.");
				if (p == null || b.QuestionID != p.QuestionID) return No("This opinion poll is closed.");
				string sel = (b.SelectedOption ?? "").Trim();
				int option = int.TryParse(sel, out int n) ? n : p.Options.FindIndex(o => string.Equals(o, sel, StringComparison.OrdinalIgnoreCase));
				if (option < 0 || option >= p.Options.Count) return No("Please select an option.");
				if (p.Votes.Any(v => v.EmpCd == b.EmployeeCode)) return No("You have already voted in this poll.");
				p.Votes.Add(new Vote { EmpCd = b.EmployeeCode, Option = option });
				return new RootObject_PostOpinionPoll { Flag = true, Message = "Thank you, your vote for '" + p.Options[option] + "' is recorded. Result: " + PollResult(p).Replace("|", ", ") };
			});

			r.On("/GetSuggestionType", q => new Sugg_RootObject
			{
				Flag = s.S.suggestionTypes.Count > 0, Message = s.S.suggestionTypes.Count > 0 ? "" : "No suggestion type found.",
				SuggTP = s.S.suggestionTypes.Select(t => new SuggType { SuggestionTypeCd = t.SuggestionTypeCd, SuggestionTypeNm = t.SuggestionTypeNm }).ToList(),
			});

			r.On("/PostSuggestion", q =>
			{
				var b = q.BodyAs<SuggestionBoxClass>();
				RootObject No(string m) => new RootObject { Flag = false, Message = m };
				if (b == null) return No("Invalid request.");
				if (s.Emp(b.EmployeeCode) == null) return No("Employee not found.");
				if (!s.S.suggestionTypes.Any(t => t.SuggestionTypeCd == b.SuggestionCode)) return No("Please select the suggestion type.");
				if (string.IsNullOrWhiteSpace(b.Subject)) return No("Please enter the subject.");
				if (string.IsNullOrWhiteSpace(b.Description)) return No("Please enter the description.");
				var sug = new Suggestion
				{
					Id = s.NextSuggestionId++, EmpCd = b.EmployeeCode, SuggestionCode = b.SuggestionCode, Subject = b.Subject.Trim(),
					Description = b.Description.Trim(), Date = Store.D(DateTime.Today),
				};
				s.Suggestions.Add(sug);
				return new RootObject { Flag = true, Message = "Suggestion no. " + sug.Id + " submitted successfully." };
			});

			r.On("/GetAwardList", q =>
			{
				var list = s.S.awards.Where(a => a.EmpCd == q.Q("EmpCd")).OrderByDescending(a => Store.ParseDate(a.TranDt))
					.Select(a => new SbAwardList { TranDt = a.TranDt, TypeName = a.TypeName, TypeShortCode = a.TypeShortCode, Award_Puni = a.Award_Puni }).ToList();
				return list.Count == 0 ? new RootObject_Award { Flag = false, Message = "No award found." } : new RootObject_Award { Flag = true, Message = "", SbAwardList = list };
			});

			r.On("/GetMemoList", q =>
			{
				var list = s.S.memos.Where(a => a.EmpCd == q.Q("EmpCd")).OrderByDescending(a => Store.ParseDate(a.TranDt))
					.Select(a => new SbMemoList { TranDt = a.TranDt, TypeName = a.TypeName, TypeShortCode = a.TypeShortCode, Award_Puni = a.Award_Puni }).ToList();
				return list.Count == 0 ? new RootObject_Memo { Flag = false, Message = "No memo found." } : new RootObject_Memo { Flag = true, Message = "", SbMemoList = list };
			});
		}
	}
}
